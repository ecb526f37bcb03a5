/*
 * Abstracts getting the entry assembly and loading an assembly from a file.
 */
using System.Reflection;

namespace Sollavo.Infrastructure.Utilities
{
    public interface IAssemblyLoader
    {
        Assembly GetEntryAssembly();
        Assembly LoadFrom( string assemblyFile );
    }
}
