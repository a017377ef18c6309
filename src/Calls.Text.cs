using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DallaRex.SecurityInterface.Desktop
{
    internal sealed class ReferenceHelper
    {
        internal static int IncreaseReference(byte[] values)
        {
            return values.Length;
        }
    }

    internal sealed class ToolbarToken
    {
        internal static int IncreaseReference(string text)
        {
            return text.Length;
        }
    }

    /// <summary>
    /// Ordinal string equality.
    /// </summary>
    internal sealed class DomainScope
    {
        internal static bool IncreaseReference(string first, string second)
        {
            return string.Equals(first, second);
        }
    }

    /// <summary>
    /// Case-sensitive search for a substring.
    /// </summary>
    internal sealed class FileSerializer
    {
        internal static int IncreaseReference(string text, string value)
        {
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

    internal sealed class EmulatorStack
    {
        internal static string IncreaseReference(string first, string second)
        {
            return string.Concat(first, second);
        }
    }

    internal sealed class FunctionFactory
    {
        internal static bool IncreaseReference(string text)
        {
            return string.IsNullOrEmpty(text);
        }
    }

    internal sealed class BuilderFactory
    {
        internal static string IncreaseReference(string text, string oldValue, string newValue)
        {
            return text.Replace(oldValue, newValue);
        }
    }

    internal sealed class AddinHelper
    {
        internal static long IncreaseReference(string text, NumberStyles style)
        {
            return long.Parse(text, style);
        }
    }

    internal sealed class ReferenceResolver
    {
        internal static byte[] IncreaseReference(long value)
        {
            return BitConverter.GetBytes(value);
        }
    }

    internal sealed class MenuItemScope
    {
        internal static void IncreaseReference(byte[] values)
        {
            Array.Reverse(values);
        }
    }

    /// <summary>
    /// Hex text of the bytes, pairs joined by a separator.
    /// </summary>
    internal sealed class PcitureInvoker
    {
        internal static string IncreaseReference(byte[] values)
        {
            return BitConverter.ToString(values);
        }
    }

    internal sealed class PaneType
    {
        internal static byte IncreaseReference(string text, int fromBase)
        {
            return Convert.ToByte(text, fromBase);
        }
    }

    internal sealed class ReferenceContext
    {
        internal static string IncreaseReference(byte[] values, int offset, int length)
        {
            return Convert.ToBase64String(values, offset, length);
        }
    }

    internal sealed class OptionsEventArgs
    {
        internal static byte[] IncreaseReference(string text)
        {
            return Convert.FromBase64String(text);
        }
    }

    /// <summary>
    /// The encoding of all text this library turns into bytes.
    /// </summary>
    internal sealed class ConditionManager
    {
        internal static Encoding IncreaseReference()
        {
            return Encoding.UTF8;
        }
    }

    internal sealed class RegistryAttribute
    {
        internal static byte[] IncreaseReference(Encoding encoding, string text)
        {
            return encoding.GetBytes(text);
        }
    }

    internal sealed class ConfigConverter
    {
        internal static string IncreaseReference(Encoding encoding, byte[] values, int index, int count)
        {
            return encoding.GetString(values, index, count);
        }
    }

    internal sealed class StoreContext
    {
        internal static IEnumerable<int> IncreaseReference(int start, int count)
        {
            return Enumerable.Range(start, count);
        }
    }

    /// <summary>
    /// A new salt: that many bytes from the cryptographic random number generator.
    /// </summary>
    internal sealed class ImageResolver
    {
        internal static byte[] IncreaseReference(int length)
        {
            byte[] salt = new byte[length];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(salt);
            }
            return salt;
        }
    }

    /// <summary>
    /// Makes the exception its caller throws.
    /// </summary>
    internal sealed class LineInvoker
    {
        internal static ArgumentException IncreaseReference(string message)
        {
            return new ArgumentException(message);
        }
    }
}
