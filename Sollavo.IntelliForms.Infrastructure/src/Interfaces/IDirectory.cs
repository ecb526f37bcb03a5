/*
 * Checks whether a directory path exists, behind a replaceable interface.
 */
namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IDirectory
    {
        bool Exists(string path);
    }
}
