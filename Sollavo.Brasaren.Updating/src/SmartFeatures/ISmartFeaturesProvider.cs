/*
 * Contract that asynchronously fetches the feature set as a dynamic object.
 */
using System.Threading.Tasks;

namespace Sollavo.Brasaren.Updating.SmartFeatures
{
    public interface ISmartFeaturesProvider
    {
        Task<dynamic> GetFeatures();
    }
}
