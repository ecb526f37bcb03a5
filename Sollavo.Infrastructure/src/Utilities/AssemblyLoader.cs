using System.Reflection;

namespace Sollavo.Infrastructure.Utilities
{
    /// <summary>
    /// Wraps the static Assembly calls behind IAssemblyLoader, so callers such as CompositionHelper
    /// can be given a substitute loader.
    /// </summary>
    public class AssemblyLoader : IAssemblyLoader
    {
        /// <summary>
        /// Gets the main entry point assembly
        /// </summary>
        /// <returns>The assembly that is the main entry point</returns>
        public Assembly GetEntryAssembly()
        {
            // Can return null when the process was not started from a managed executable.
            return Assembly.GetEntryAssembly();
        }

        /// <summary>
        /// Gets an assembly from a specified location
        /// </summary>
        /// <param name="assemblyFile">The location of the assembly</param>
        /// <returns>The assembly of the same file</returns>
        public Assembly LoadFrom(string assemblyFile)
        {
            return Assembly.LoadFrom(assemblyFile);
        }
    }
}
