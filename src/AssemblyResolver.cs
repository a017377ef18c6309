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
            AppDomain.CurrentDomain.ResourceResolve += ResolveFromEmbedded;
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            Assembly assembly = Assembly.GetExecutingAssembly();
            string resourceName = GetResourceName(assembly);
            embeddedAssembly = Assembly.Load(resourceName);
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
                assembly = Assembly.GetExecutingAssembly();
                resourceName = GetResourceName(assembly);
                if (args.Name == resourceName)
                {
                    stream = assembly.GetManifestResourceStream(resourceName);
                    // The resource bytes are read through the same routine and argument the
                    // constant and string tables use.
                    data = OptionsDesigner.IncreaseReference(97, stream);
                    return Assembly.Load(data);
                }
                return null;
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
                name = assembly.FullName;
                commaIndex = name.IndexOf(',');
                // A display name without a comma is used whole.
                if (commaIndex >= 0)
                {
                    name = name.Substring(0, commaIndex);
                }
                return name + '&';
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
                    names = AssemblyResolver.embeddedAssembly.GetManifestResourceNames();
                    index = 0;
                    while (index < names.Length)
                    {
                        name = names[index];
                        // The first match wins; later names are not checked.
                        if (name == args.Name)
                        {
                            result = AssemblyResolver.embeddedAssembly;
                            return result;
                        }
                        index = index + 1;
                    }
                    return null;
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
