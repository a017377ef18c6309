using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// Hooks assembly resolution so helper libraries bundled as resources can load when the runtime
    /// cannot find them on disk.
    /// </summary>
    internal sealed class AssemblyResolver
    {
        private static readonly Assembly embeddedAssembly;

        /// <summary>
        /// Both handlers are registered before the embedded assembly is loaded, so any lookup
        /// raised while loading it is already covered.
        /// </summary>
        static AssemblyResolver()
        {
            DiskList.IncreaseReference(PathType.IncreaseReference(), new ResolveEventHandler(ResolveFromEmbedded));
            LineConverter.IncreaseReference(PathType.IncreaseReference(), new ResolveEventHandler(OnAssemblyResolve));
            Assembly assembly = PluginStream.IncreaseReference();
            string resourceName = GetResourceName(assembly);
            embeddedAssembly = DomainResolver.IncreaseReference(resourceName);
        }

        /// <summary>
        /// Calling this forces the static constructor to run; the body is empty on purpose and only
        /// the registration side effect matters. It runs as the module initializer, before any
        /// other class of the assembly.
        /// </summary>
        [ModuleInitializer]
        internal static void Initialize()
        {
            try
            {
            }
            catch (Exception ex)
            {
                DeploymentLayout.ExitToolbox(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the assembly only when the requested name matches this program's resource name;
        /// otherwise returns the fallback value.
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly = null;
            string resourceName = null;
            System.IO.Stream stream = null;
            byte[] data = null;
            try
            {
                assembly = PluginStream.IncreaseReference();
                resourceName = GetResourceName(assembly);
                if (XmlFileInvoker.IncreaseReference(PageConverter.IncreaseReference(args), resourceName))
                {
                    stream = ConnectionTable.IncreaseReference(assembly, resourceName);
                    // The resource bytes are read through the same routine and argument the
                    // constant and string tables use.
                    data = OptionsDesigner.IncreaseReference(97, stream);
                    return ActionContext.IncreaseReference(data);
                }
                return ClientToken.reason;
            }
            catch (Exception ex)
            {
                DeploymentLayout.InsertPage(ex, sender, args, assembly, resourceName, stream, data);
                throw;
            }
        }

        /// <summary>
        /// Strips everything from the first comma, so "Name, Version=..." becomes "Name", then
        /// passes it on with an ampersand.
        /// </summary>
        private static string GetResourceName(Assembly assembly)
        {
            string name = null;
            int commaIndex = 0;
            try
            {
                name = ConditionInfo.IncreaseReference(assembly);
                commaIndex = PcitureOptions.IncreaseReference(name, ',');
                // A display name without a comma is used whole.
                if (commaIndex >= 0)
                {
                    name = NetworkInfo.IncreaseReference(name, 0, commaIndex);
                }
                return ConditionLoader.IncreaseReference(name, '&');
            }
            catch (Exception ex)
            {
                DeploymentLayout.ListSymbol(ex, assembly, name, commaIndex);
                throw;
            }
        }

        /// <summary>
        /// Serves any request whose name matches one of the names listed by the embedded assembly;
        /// when it failed to load, returns null.
        /// </summary>
        private static Assembly ResolveFromEmbedded(object sender, ResolveEventArgs args)
        {
            string name = null;
            Assembly result = null;
            string[] names = null;
            int index = 0;
            try
            {
                if (AssemblyResolver.embeddedAssembly != null)
                {
                    names = WindowList.IncreaseReference(AssemblyResolver.embeddedAssembly);
                    index = 0;
                    while (index < ProcessInfo.IncreaseReference(names))
                    {
                        name = names[index];
                        // The first match wins; later names are not checked.
                        if (DomainScope.IncreaseReference(name, PageConverter.IncreaseReference(args)))
                        {
                            result = AssemblyResolver.embeddedAssembly;
                            return result;
                        }
                        index = index + 1;
                    }
                    return ClientToken.reason;
                }
                else
                {
                    return AssemblyResolver.embeddedAssembly;
                }
            }
            catch (Exception ex)
            {
                DeploymentLayout.InsertPage(ex, sender, args, name, result, names, index);
                throw;
            }
        }
    }
}
