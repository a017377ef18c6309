using System;

namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// Reads a string from the string table.
    /// </summary>
    internal sealed class StreamInvoker
    {
        internal static string IncreaseReference(int offset)
        {
            return StringTable.GetString(offset);
        }
    }

    /// <summary>
    /// Reads a number from the constant table.
    /// </summary>
    internal sealed class DomainType
    {
        internal static int IncreaseReference(int offset)
        {
            return ConstantTable.GetInt32(offset);
        }
    }

    /// <summary>
    /// Records the values a failing method held on the exception it caught, under the name of the
    /// form called and the count of earlier records, so whoever catches the rethrown exception can
    /// read every frame's values from its Data.
    /// </summary>
    internal sealed class DeploymentLayout
    {
        internal static void ExitToolbox(Exception ex, params object[] values)
        {
            ex.Data[nameof(ExitToolbox) + ex.Data.Count] = values;
        }

        internal static void InsertPage(Exception ex, params object[] values)
        {
            ex.Data[nameof(InsertPage) + ex.Data.Count] = values;
        }

        internal static void ListSymbol(Exception ex, params object[] values)
        {
            ex.Data[nameof(ListSymbol) + ex.Data.Count] = values;
        }

        internal static void IncreaseReference(Exception ex, params object[] values)
        {
            ex.Data[nameof(IncreaseReference) + ex.Data.Count] = values;
        }
    }
}
