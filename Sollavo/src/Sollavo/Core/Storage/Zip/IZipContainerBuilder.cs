/*
 * Extends a container builder with a settable extension string for its zip output.
 */
namespace Sollavo.Core.Storage.Zip
{
    public interface IZipContainerBuilder : IContainerBuilder
    {
        string OutputExtension { get; set; }
    }
}
