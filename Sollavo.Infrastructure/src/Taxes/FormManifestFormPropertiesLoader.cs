/*
 * Supplies form data from two injected sources: LoadFormPropertiesMap hands back the form master
 * repository given at construction, and AvailableDescriptors lists the descriptors of the manifest
 * server's form master metadata repository. Neither call loads or caches anything itself, so each
 * one reads its source anew.
 */
using System.Linq;

using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Manifests;

namespace Sollavo.Infrastructure.Taxes
{
    /// <summary>
    /// Utility class to load the various types of forms from the existing manifest
    /// objects created in the application logic
    /// </summary>
    public class FormManifestFormPropertiesLoader : IFormPropertiesLoader
    {
        private readonly IManifestServer _manifestServer;
        private readonly IFormMasterRepository _repository;

        public static readonly PathDescriptor FormDatabasePath = new PathDescriptor(PathClassifications.Application, "");

        public FormManifestFormPropertiesLoader(IManifestServer manifestServer, IFormMasterRepository repository)
        {
            _manifestServer = manifestServer;
            _repository = repository;
        }

        public IFormMasterRepository LoadFormPropertiesMap()
        {
            return _repository;
        }

        public IQueryable<IStoredItemDescriptor> AvailableDescriptors()
        {
            var masterMetadataRepository = _manifestServer.FormMasterMetadataRepository();

            // A null metadata repository gives an empty queryable, so callers can enumerate the
            // result without a null check.
            return masterMetadataRepository != null ? masterMetadataRepository.Descriptors : Enumerable.Empty<IStoredItemDescriptor>().AsQueryable();
        }
    }
}
