using System;
using System.Reflection;

namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// Returns the current application domain.
    /// </summary>
    internal sealed class PathType
    {
        internal static AppDomain IncreaseReference()
        {
            return AppDomain.CurrentDomain;
        }
    }

    /// <summary>
    /// Adds a handler for resource names the domain's assemblies do not hold.
    /// </summary>
    internal sealed class DiskList
    {
        internal static void IncreaseReference(AppDomain domain, ResolveEventHandler handler)
        {
            domain.ResourceResolve += handler;
        }
    }

    /// <summary>
    /// Adds a handler for assembly names the runtime cannot find.
    /// </summary>
    internal sealed class LineConverter
    {
        internal static void IncreaseReference(AppDomain domain, ResolveEventHandler handler)
        {
            domain.AssemblyResolve += handler;
        }
    }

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
            return assembly.FullName;
        }
    }

    /// <summary>
    /// Loads an assembly by its display name.
    /// </summary>
    internal sealed class DomainResolver
    {
        internal static Assembly IncreaseReference(string name)
        {
            return Assembly.Load(name);
        }
    }

    /// <summary>
    /// Loads an assembly from its image bytes.
    /// </summary>
    internal sealed class ActionContext
    {
        internal static Assembly IncreaseReference(byte[] rawAssembly)
        {
            return Assembly.Load(rawAssembly);
        }
    }

    internal sealed class ConnectionTable
    {
        internal static System.IO.Stream IncreaseReference(Assembly assembly, string name)
        {
            return assembly.GetManifestResourceStream(name);
        }
    }

    internal sealed class WindowList
    {
        internal static string[] IncreaseReference(Assembly assembly)
        {
            return assembly.GetManifestResourceNames();
        }
    }

    internal sealed class PageConverter
    {
        internal static string IncreaseReference(ResolveEventArgs args)
        {
            return args.Name;
        }
    }

    /// <summary>
    /// Never set, so it reads as a null assembly.
    /// </summary>
    internal sealed class ClientToken
    {
        internal static Assembly reason;
    }
}
