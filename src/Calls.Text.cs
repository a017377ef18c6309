using System;
using System.Globalization;

namespace DallaRex.SecurityInterface.Desktop
{
    internal sealed class ReferenceHelper
    {
        internal static int IncreaseReference(byte[] values)
        {
            // A null array throws NullReferenceException.
            return values.Length;
        }
    }

    /// <summary>
    /// Case-sensitive search for a substring.
    /// </summary>
    internal sealed class FileSerializer
    {
        internal static int IncreaseReference(string text, string value)
        {
            // Ordinal ignores culture, and an empty value is found at index 0.
            return text.IndexOf(value, StringComparison.Ordinal);
        }
    }

    internal sealed class NetworkInfo
    {
        internal static string IncreaseReference(string text, int startIndex, int length)
        {
            return text.Substring(startIndex, length);
        }
    }

    internal sealed class ActionScope
    {
        internal static char IncreaseReference(string text, int index)
        {
            return text[index];
        }
    }

    internal sealed class AddinHelper
    {
        internal static long IncreaseReference(string text, NumberStyles style)
        {
            // Parsed with the current culture. Malformed text throws FormatException, and text out
            // of range for a long throws OverflowException.
            return long.Parse(text, style);
        }
    }

    internal sealed class ReferenceResolver
    {
        internal static byte[] IncreaseReference(long value)
        {
            // Byte order follows the machine, e.g. 1 gives 01 00 00 00 00 00 00 00 on
            // little-endian hardware.
            return BitConverter.GetBytes(value);
        }
    }

    internal sealed class MenuItemScope
    {
        internal static void IncreaseReference(byte[] values)
        {
            // Reverses in place, so the caller's array itself changes.
            Array.Reverse(values);
        }
    }
}
