/*
 * Builds folder-based client and profile repositories under the selected forms path held in
 * preferences, and publishes each through a BehaviorSubject made on first read. Both are rebuilt
 * when that preference changes or when UpdateRepositories is called, as RepositoryMonitor does
 * once a lost folder returns; a rebuild needs the access verifier to approve the selected path,
 * and publishes the new repository before disposing the old. The constructor creates the monitor,
 * which at once reads both streams, so the subjects and folders exist from construction on unless
 * building them throws.
 */
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.Metadata;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Forms.Storage
{
    [Export(typeof(IRepositoryResolver))]
    public class RepositoryResolver : IRepositoryResolver
    {
        private readonly IPreferenceRepository _preferences;
        private const string FormExtension = "ifform";
        private const string ProfileExtension = "ifprof";
        public const string LockExtension = "iflock";

        public const string ClientsDirectory = "Clients";
        public const string ProfilesDirectory = "Profiles";

        /// <summary>
        /// One serializer instance is shared by both repositories.
        /// </summary>
        private readonly IMetadataSerializer _metadataSerializer = new JsonMetadataSerializer();
        private System.Reactive.Subjects.BehaviorSubject<IClientRepository> _clientRepository;
        private System.Reactive.Subjects.BehaviorSubject<IFormRepository> _profileRepository;
        private readonly IAccessVerifier _accessVerifier;

        private string SelectedPath => _preferences.GetValue<string>(InfrastructureMetadataKeys.SelectedFormsPathKey);

        private RepositoryMonitor _repositoryMonitor;
        [ImportingConstructor]
        public RepositoryResolver(IPreferenceRepository preferences, IAccessVerifier accessVerifier)
        {
            _preferences = preferences;
            _repositoryMonitor = new RepositoryMonitor(this, _preferences);
            _accessVerifier = accessVerifier;

            IScheduler scheduler;
            try
            {
                // Rx 7 keeps DispatcherScheduler out of its reference API: this is the scheduler of
                // the thread's dispatcher, and throws where the thread has none, as it did.
                scheduler = new SynchronizationContextScheduler(new DispatcherSynchronizationContext(Dispatcher.FromThread(Thread.CurrentThread)));
            }
            catch (Exception)
            {
                // No dispatcher on this thread: preference changes are handled on whichever thread
                // raises them.
                scheduler = Scheduler.Immediate;
            }

            // Of all preference changes, only the selected forms path key triggers a rebuild; the
            // returned task is discarded.
            preferences.OnChanged.Where(key => key == InfrastructureMetadataKeys.SelectedFormsPathKey)
                .ObserveOn(scheduler)
                .Subscribe(key => UpdateRepositories());
        }

        public IClientRepository GetClientRepository()
        {
            // SelectedPath is read on every call, so a rebuild picks up the new path; the Clients
            // folder is created when missing.
            var clientRepositoryFolder = Path.Combine(SelectedPath, ClientsDirectory);
            if (!Directory.Exists(clientRepositoryFolder))
            {
                StorageUtils.CreateReadWriteDirectory(clientRepositoryFolder);
            }

            // Three watchers: subfolders of any name, .ifform files, and .iflock files; only the
            // form watcher gets the extension.
            var watcher = new FileSystemObservableWatcher(clientRepositoryFolder, "*", NotifyFilters.DirectoryName, null);
            var formWatcher = new FileSystemObservableWatcher(clientRepositoryFolder, "*.ifform", NotifyFilters.FileName | NotifyFilters.LastWrite, FormExtension);
            var lockWatcher = new FileSystemObservableWatcher(clientRepositoryFolder, "*.iflock", NotifyFilters.FileName | NotifyFilters.LastWrite, null);
            return new FolderBasedClientRepository(clientRepositoryFolder, watcher, formWatcher, lockWatcher,
                FormExtension, _metadataSerializer, formId => new FormDescriptor(formId));
        }

        public IFormRepository GetProfileRepository()
        {
            var path = Path.Combine(SelectedPath, ProfilesDirectory);
            if (!Directory.Exists(path))
            {
                StorageUtils.CreateReadWriteDirectory(path);
            }

            // Unlike the client repository there is no folder watcher; profiles are .ifprof files
            // beside .iflock files.
            var watcher = new FileSystemObservableWatcher(path, "*.ifprof", NotifyFilters.FileName | NotifyFilters.LastWrite, ProfileExtension);
            var lockWatcher = new FileSystemObservableWatcher(path, "*.iflock", NotifyFilters.FileName | NotifyFilters.LastWrite, null);
            var repository = new FileBasedFormRepository(path, watcher, lockWatcher, ProfileExtension,
                _metadataSerializer, s => new ProfileDescriptor(s));
            return repository;
        }

        /// <summary>
        /// Client before profile, one after the other. If the monitor's first subscription threw,
        /// for example because the selected path was unreachable, this call wires it up once the
        /// repositories can be built.
        /// </summary>
        public async Task UpdateRepositories()
        {
            await UpdateClientRepository();
            await UpdateProfileRepository();

            if(!_repositoryMonitor.IsInitialized)
                _repositoryMonitor.SubscribeToRepositoryChanges();
        }

        /// <summary>
        /// Does nothing until ClientRepository has been read once. The current repository is
        /// disposed only after a replacement is published; if access to the path fails it is kept.
        /// </summary>
        public async Task UpdateClientRepository()
        {
            if (_clientRepository != null)
            {
                // FirstAsync completes at once with the subject's current value.
                var repository = await _clientRepository.FirstAsync();
                if (_accessVerifier.VerifyAccessToSelectedFormsPath())
                {
                    // Subscribers such as RepositoryMonitor switch to the new repository first; if
                    // building it throws, the old one stays published and undisposed.
                    _clientRepository.OnNext(GetClientRepository());
                    repository.Dispose();
                }
            }
        }

        /// <summary>
        /// Same steps as UpdateClientRepository, for the profile subject.
        /// </summary>
        public async Task UpdateProfileRepository()
        {
            if (_profileRepository != null)
            {
                var repository = await _profileRepository.FirstAsync();
                if (_accessVerifier.VerifyAccessToSelectedFormsPath())
                {
                    _profileRepository.OnNext(GetProfileRepository());
                    repository.Dispose();
                }
            }
        }

        public System.IObservable<IClientRepository> ClientRepository
        {
            // The first read builds the repository, creating its folder; if that throws, the field
            // stays null and the next read tries again. Later reads share the subject and see each
            // rebuilt repository.
            get { return _clientRepository ??= new System.Reactive.Subjects.BehaviorSubject<IClientRepository>(GetClientRepository()); }
        }

        public System.IObservable<IFormRepository> ProfileRepository
        {
            get { return _profileRepository ??= new System.Reactive.Subjects.BehaviorSubject<IFormRepository>(GetProfileRepository()); }
        }
    }
}
