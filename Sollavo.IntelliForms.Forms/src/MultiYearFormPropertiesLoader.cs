using System.Linq;
using Sollavo.Core.Storage;

namespace Sollavo.IntelliForms.Forms
{
    /// <summary>
    /// The form properties of every available year: the multi-year form master repository as it
    /// is, and the master metadata descriptors that the manifest server of each year lists. A year
    /// whose manifest server has no metadata repository adds none.
    /// </summary>
    public class MultiYearFormPropertiesLoader : IFormPropertiesLoader
    {
        private readonly IMultiYearFormMasterRepository _repository;

        public MultiYearFormPropertiesLoader(IMultiYearFormMasterRepository repository)
        {
            _repository = repository;
        }

        public IMultiYearFormMasterRepository LoadFormPropertiesMap()
        {
            return _repository;
        }

        public IQueryable<IStoredItemDescriptor> AvailableDescriptors()
        {
            return _repository.AvailableYears
                .Select(year => _repository.GetManifestServer(year).FormMasterMetadataRepository())
                .Where(metadataRepository => metadataRepository != null)
                .SelectMany(metadataRepository => metadataRepository.Descriptors)
                .AsQueryable();
        }
    }
}
