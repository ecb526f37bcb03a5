/*
 * Builds an UpdateFacilitator from two paths, optionally with a manifest name and year.
 */
namespace Sollavo.Brasaren.Updating
{
    public interface IUpdateFacilitatorFactory
    {
        UpdateFacilitator Create(string serverInfoPath, string path, string manifestName = null, string year = null);
    }
}
