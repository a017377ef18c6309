using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Threading;

namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// A new object to lock on.
    /// </summary>
    internal sealed class DialogDesigner
    {
        /// <summary>
        /// Each call gives a distinct object. Callers must keep one and pass that same instance to
        /// both Enter and Exit, or nothing is locked.
        /// </summary>
        internal static object IncreaseReference()
        {
            return new object();
        }
    }

    internal sealed class PcitureConverter
    {
        internal static void IncreaseReference(object syncRoot)
        {
            Monitor.Enter(syncRoot);
        }
    }

    internal sealed class StubType
    {
        internal static void IncreaseReference(object syncRoot)
        {
            // Exit throws SynchronizationLockException unless the calling thread holds the lock
            // through a matching Enter.
            Monitor.Exit(syncRoot);
        }
    }

    internal sealed class EmulatorLoader
    {
        internal static MemoryStream IncreaseReference(int capacity)
        {
            // The capacity is only the starting size, and a negative one throws
            // ArgumentOutOfRangeException.
            return new MemoryStream(capacity);
        }
    }

    internal sealed class SolutionConverter
    {
        internal static int IncreaseReference(Stream stream)
        {
            // Returns -1 at the end of the stream, otherwise a value from 0 to 255.
            return stream.ReadByte();
        }
    }

    internal sealed class ActionTable
    {
        internal static int IncreaseReference(Stream stream, byte[] buffer, int offset, int count)
        {
            // May return fewer than count bytes, and 0 only at the end of the stream, so callers
            // must loop.
            return stream.Read(buffer, offset, count);
        }
    }

    internal sealed class DiskDictionary
    {
        internal static void IncreaseReference(Stream stream, byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
        }
    }

    internal sealed class DirectoryEventArgs
    {
        internal static long IncreaseReference(Stream stream)
        {
            return stream.Length;
        }
    }

    internal sealed class OptionsFactory
    {
        internal static long IncreaseReference(Stream stream)
        {
            return stream.Position;
        }
    }

    internal sealed class ResourceStream
    {
        internal static void IncreaseReference(Stream stream, long position)
        {
            stream.Position = position;
        }
    }

    internal sealed class OutlineManager
    {
        internal static void IncreaseReference(MemoryStream stream, int capacity)
        {
            // A capacity below the stream's Length throws ArgumentOutOfRangeException.
            stream.Capacity = capacity;
        }
    }

    internal sealed class DatabaseInfo
    {
        internal static byte[] IncreaseReference(MemoryStream stream)
        {
            // Copies only up to Length, not the unused capacity.
            return stream.ToArray();
        }
    }

    internal sealed class DockingPaneResolver
    {
        internal static byte[] IncreaseReference(int length)
        {
            return new byte[length];
        }
    }

    internal sealed class AssemblyManager
    {
        internal static DESCryptoServiceProvider IncreaseReference()
        {
            return new DESCryptoServiceProvider();
        }
    }

    internal sealed class ToolbarEventArgs
    {
        internal static void IncreaseReference(DES des, byte[] key)
        {
            // DES keys are 8 bytes. Another length, or a known weak key, makes this setter throw
            // CryptographicException.
            des.Key = key;
        }
    }

    internal sealed class VectorLayout
    {
        internal static void IncreaseReference(DES des, byte[] iv)
        {
            des.IV = iv;
        }
    }

    internal sealed class SolutionInvoker
    {
        internal static ICryptoTransform IncreaseReference(DES des)
        {
            // The decryptor takes the Key and IV set at this moment, so both must be assigned
            // first.
            return des.CreateDecryptor();
        }
    }

    internal sealed class MenuLoader
    {
        internal static int IncreaseReference(ICryptoTransform transform)
        {
            return transform.InputBlockSize;
        }
    }

    internal sealed class ComponentType
    {
        internal static int IncreaseReference(ICryptoTransform transform)
        {
            return transform.OutputBlockSize;
        }
    }

    internal sealed class DirectoryType
    {
        internal static int IncreaseReference(ICryptoTransform transform, byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            // For a padded decryptor the last block is held back and only given out by
            // TransformFinalBlock.
            return transform.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
        }
    }

    internal sealed class AssistantInfo
    {
        internal static byte[] IncreaseReference(ICryptoTransform transform, byte[] inputBuffer, int inputOffset, int inputCount)
        {
            return transform.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
        }
    }

    internal sealed class ImageHelper
    {
        internal static DeflateStream IncreaseReference(Stream stream, CompressionMode mode)
        {
            // This overload closes the wrapped stream when the DeflateStream is disposed.
            return new DeflateStream(stream, mode);
        }
    }

    /// <summary>
    /// Never set, so it reads as a null array.
    /// </summary>
    internal sealed class ActivatorLayout
    {
        internal static byte[] reason;
    }

    /// <summary>
    /// Never set, so it reads as a null stream.
    /// </summary>
    internal sealed class SymbolCollection
    {
        internal static MemoryStream reason;
    }
}
