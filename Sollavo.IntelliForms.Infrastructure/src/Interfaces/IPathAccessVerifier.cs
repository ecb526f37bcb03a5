/*
 * Verifies access to a path and tells whether that path is on a CD-ROM.
 */
namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IPathAccessVerifier
    {
        void Verify(string path);
        bool IsCdRom(string path);
    }
}
