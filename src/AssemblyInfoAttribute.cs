namespace DallaRex.SecurityInterface.Desktop
{
    using System;

    /// <summary>
    /// Defines the AssemblyInfoAttribute class.
    /// </summary>
    internal class AssemblyInfoAttribute : Attribute
    {
        /// <summary>
        /// The argument is not stored; the attribute only marks its target.
        /// </summary>
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
