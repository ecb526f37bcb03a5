/*
 * Writes content into a medium; contravariant type parameters let a writer for a base type serve
 * derived ones.
 */
namespace Sollavo.Core.IO
{
    public interface IWriter<in TMedium, in TContent>
    {
        void Write(TMedium medium, TContent content);
    }
}
