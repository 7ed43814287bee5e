namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Costura
{
    internal static class ModuleInitializer
    {
        /// <summary>
        /// Runs when the module loads, before any type that needs a packed dependency.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Initialize() => AssemblyLoader.Attach();
    }
}
