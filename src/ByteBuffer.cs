namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// Holds a byte array by reference; no copy is made.
    /// </summary>
    internal sealed class ByteBuffer
    {
        internal byte[] data;

        internal ByteBuffer(byte[] data)
        {
            this.data = data;
        }
    }
}
