namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Marks the method the runtime calls when the module loads; net48 does not declare it, the
    /// C# compiler looks it up by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
