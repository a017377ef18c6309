using System;
using System.Reflection;
using System.Text;

namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// Reads fixed-width numbers and length-prefixed blocks from one embedded byte table, addressed
    /// by byte offset.
    /// </summary>
    internal sealed class ConstantTable
    {
        internal static readonly byte[] data;
        internal readonly int value;

        static ConstantTable()
        {
            if (data == null)
            {
                string name = "Um95YWxEb2N1bWVudC5TZWN1cml0eUludGVyZmFjZS5EZXNrdG9wJQ==";
                byte[] nameBytes = Convert.FromBase64String(name);
                name = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
                data = OptionsDesigner.IncreaseReference(97, stream);
            }
        }

        /// <summary>
        /// Reads four bytes in machine byte order; an offset closer than four bytes to the end
        /// throws.
        /// </summary>
        internal static int GetInt32(int offset)
        {
            return BitConverter.ToInt32(ConstantTable.data, offset);
        }

        internal static long GetInt64(int offset)
        {
            return BitConverter.ToInt64(ConstantTable.data, offset);
        }

        internal static float GetSingle(int offset)
        {
            return BitConverter.ToSingle(ConstantTable.data, offset);
        }

        internal static double GetDouble(int offset)
        {
            return BitConverter.ToDouble(ConstantTable.data, offset);
        }

        /// <summary>
        /// The length prefix takes 1, 2 or 4 bytes. For example, bytes 0x81 0x02 give length 0x0102
        /// = 258 with data starting two bytes later.
        /// </summary>
        internal static void CopyBlock(Array target, int offset)
        {
            int length = 0;
            // Top bit clear: one-byte length from 0 to 127.
            if ((ConstantTable.data[offset] & 128) == 0)
            {
                length = ConstantTable.data[offset];
                offset = offset + 1;
            }
            else if ((ConstantTable.data[offset] & 64) == 0)
            {
                length = (ConstantTable.data[offset] & ~128) << 8;
                length |= ConstantTable.data[offset + 1];
                offset = offset + 2;
            }
            else
            {
                length = (ConstantTable.data[offset] & ~192) << 24;
                length |= ConstantTable.data[offset + 1] << 16;
                length |= ConstantTable.data[offset + 2] << 8;
                length |= ConstantTable.data[offset + 3];
                offset = offset + 4;
            }
            // A zero length copies nothing and leaves the target as it was.
            if (length < 1)
            {
                return;
            }
            // Copies raw bytes into the target; the target must hold at least length bytes.
            Buffer.BlockCopy(ConstantTable.data, offset, target, 0, length);
        }
    }

    /// <summary>
    /// Reads strings from a second embedded table using the same length prefix as the constant
    /// table.
    /// </summary>
    internal sealed class StringTable
    {
        internal static readonly byte[] data;

        static StringTable()
        {
            if (data == null)
            {
                string name = "Um95YWxEb2N1bWVudC5TZWN1cml0eUludGVyZmFjZS5EZXNrdG9wJA==";
                byte[] nameBytes = System.Convert.FromBase64String(name);
                name = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
                data = OptionsDesigner.IncreaseReference(97, stream);
            }
        }

        internal static string GetString(int offset)
        {
            int length = 0;
            if ((StringTable.data[offset] & 128) == 0)
            {
                length = StringTable.data[offset];
                offset = offset + 1;
            }
            else if ((StringTable.data[offset] & 64) == 0)
            {
                length = (StringTable.data[offset] & ~128) << 8;
                length |= StringTable.data[offset + 1];
                offset = offset + 2;
            }
            else
            {
                length = (StringTable.data[offset] & ~192) << 24;
                length |= StringTable.data[offset + 1] << 16;
                length |= StringTable.data[offset + 2] << 8;
                length |= StringTable.data[offset + 3];
                offset = offset + 4;
            }
            // A zero length gives the empty string instead of decoding.
            if (length < 1)
            {
                return string.Empty;
            }
            // The length is counted in bytes of UTF-16 text, so 6 bytes give 3 characters.
            string text = Encoding.Unicode.GetString(StringTable.data, offset, length);
            // Interned so repeated reads of one offset return the same string instance.
            return string.Intern(text);
        }
    }
}
