using System.Reflection;

namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// Returns this assembly.
    /// </summary>
    internal sealed class PluginStream
    {
        internal static Assembly IncreaseReference()
        {
            return typeof(PluginStream).Assembly;
        }
    }

    internal sealed class ConditionInfo
    {
        internal static string IncreaseReference(Assembly assembly)
        {
            // FullName includes version, culture and public key token, so a change to any of them
            // changes it.
            return assembly.FullName;
        }
    }
}
