using System;
using System.IO;
using Sollavo.Core.Data.Accessor;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Manifests;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public static class AppFormMasterRepository
    {
        /// <summary>
        /// Creates a new <see cref="IFormMasterRepository"/> with a web list repository.
        /// </summary>
        /// <param name="repoPath">Repository server path (file:// URL)</param>
        /// <param name="accessor">Target DataAccessor.</param>
        /// <param name="formChangeMonitor">The monitor instance that enables the repository monitoring under development.</param>
        /// <param name="manifestServer">Manifest server that supplies SOLLAVO module information.</param>
        public static Masters.IFormMasterRepository CreateWebBasedRepo(string repoPath,
            IDataAccessor accessor, Masters.IFormMasterChangeMonitor formChangeMonitor, IManifestServer manifestServer = null)
        {
            // The given manifest server is wired both ways: a dev-mode server also gets this
            // repository back.
            var fmaStoreRepository = new WebListBasedFormMasterRepository(repoPath, accessor, formChangeMonitor);
            if (manifestServer != null)
            {
                if (manifestServer is IManifestServerForDevMode) ((IManifestServerForDevMode)manifestServer).MasterRepository = fmaStoreRepository;
                fmaStoreRepository.ManifestServer = manifestServer;
            }
            return fmaStoreRepository;
        }

        /// <summary>
        /// Creates a new <see cref="IFormMasterRepository"/> with a file repository.
        /// </summary>
        /// <param name="dir">Repository directory.</param>
        /// <param name="manifestServer">Manifest server that supplies SOLLAVO module information.</param>
        /// <param name="jsonPresentation">True if the repository's JSON presentation is used for FMA data.</param>
        public static Masters.IFormMasterRepository CreateFileBasedRepo(string dir,
            IManifestServer manifestServer = null, bool jsonPresentation = false)
        {
            var repo = new FileBasedFormMasterRepository(dir, jsonPresentation);
            if (manifestServer != null)
            {
                if (manifestServer is IManifestServerForDevMode) ((IManifestServerForDevMode)manifestServer).MasterRepository = repo;
                repo.ManifestServer = manifestServer;
            }
            return repo;
        }

        /// <summary>
        /// Creates a new <see cref="IFormMasterRepository"/> with a file repository in a temporary directory.
        /// </summary>
        /// <param name="manifestServer">Manifest server that supplies SOLLAVO module information.</param>
        public static Masters.IFormMasterRepository CreateInTempDirectory(IManifestServer manifestServer = null)
        {
            // A fresh GUID per call gives each repository its own directory, unlike CreateDefault,
            // which always uses one shared folder.
            string dirName = $"sfsmrepo.{Guid.NewGuid():N}";
            return CreateFileBasedRepo(Path.Combine(Path.GetTempPath(), dirName), manifestServer);
        }
    }
}
