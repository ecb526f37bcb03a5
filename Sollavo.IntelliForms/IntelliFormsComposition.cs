using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CommonServiceLocator;
using Gibraltar.Agent;
using Microsoft.Mef.CommonServiceLocator;
using Prism.Events;
using Sollavo.Brasaren.Updating.Server;
using Sollavo.Core.Authorization;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Framework;
using Sollavo.Core.IO;
using Sollavo.Core.Storage;
using Sollavo.Infrastructure.MefUnityIntegration;
using Sollavo.Infrastructure.Utilities;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Authorization;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.IntelliConnect;
using Sollavo.IntelliForms.Preferences;
using Sollavo.IntelliForms.Profiles;
using Sollavo.IntelliForms.Profiles.Interfaces;
using Sollavo.IntelliForms.Update;
using Sollavo.IntelliForms.Update.Interfaces;
using Sollavo.Runtime.Download;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Manifests;
using Unity;
using Unity.Lifetime;

namespace Sollavo.IntelliForms
{
    /// <summary>
    /// The program's composition, without its window: a Unity container joined to a MEF catalog of
    /// the part assemblies (and the PlugIns folder in dev mode), the service locator over MEF, the
    /// services that no part exports, the parts' container extensions, and the start-up, closing
    /// and closed listeners in their "order".
    /// </summary>
    public class IntelliFormsComposition : IDisposable
    {
        /// <summary>
        /// The assemblies of the desktop program's parts (006–032), whose MEF exports make up the
        /// program.
        /// </summary>
        public static readonly string[] PartAssemblies =
        {
            "Sollavo.Brasaren.Updating", "Sollavo", "Sollavo.Infrastructure", "Sollavo.IntelliForms.About",
            "Sollavo.IntelliForms.Alerts", "Sollavo.IntelliForms.BaseModels", "Sollavo.IntelliForms.BlankForms",
            "Sollavo.IntelliForms.ClientForms", "Sollavo.IntelliForms.Forms", "Sollavo.IntelliForms.Infrastructure",
            "Sollavo.IntelliForms.IntelliConnect", "Sollavo.IntelliForms.InternetProxy", "Sollavo.IntelliForms.Preferences",
            "Sollavo.IntelliForms.Printing", "Sollavo.IntelliForms.ProfileImports", "Sollavo.IntelliForms.Profiles",
            "MELRILIX.SuperformsConversion", "Sollavo.IntelliForms.TaxManager", "Sollavo.IntelliForms.Update",
            "Sollavo.Metadata", "Sollavo.Runtime", "Sollavo.Runtime.Controls", "Sollavo.Runtime.Printing", "Sollavo.Taxes",
            "Sollavo.UI.Wpf", "ELDETEC.Integrations.ResearchAndLearning", "ELDETEC.Integrations.ResearchAndLearning.Windows",
        };

        private const string OrderMetadata = "order";

        /// <summary>
        /// Composes the program over the part assemblies.
        /// </summary>
        public IntelliFormsComposition()
            : this(new AggregateCatalog(PartAssemblies.Select(name => new AssemblyCatalog(Assembly.Load(name)))))
        {
            Unity.AddExtension(new Sollavo.IntelliForms.Printing.PrintingExtension());
        }

        /// <summary>
        /// Composes the program over the given parts.
        /// </summary>
        public IntelliFormsComposition(ComposablePartCatalog parts)
        {
            Unity = new UnityContainer();
            PathProvider = new PathProvider(FullEnvironmentInformationProvider.Instance);

            var catalog = new AggregateCatalog(parts);
            CompositionHelper.AddDevmodePlugins(catalog, PathProvider);

            Mef = MefCreationExtension.RegisterCatalog(Unity, catalog);
            var locator = new MefServiceLocator(Mef);
            ServiceLocator.SetLocatorProvider(() => locator);

            Register();
            AddContainerExtensions();
        }

        public IUnityContainer Unity { get; private set; }

        public CompositionContainer Mef { get; private set; }

        public PathProvider PathProvider { get; private set; }

        /// <summary>
        /// The services that no part exports to MEF.
        /// </summary>
        private void Register()
        {
            // Made here, on the thread that composes (the UI thread in App), where the events
            // subscribed with ThreadOption.UIThread are delivered.
            Unity.RegisterInstance<IEventAggregator>(new EventAggregator());
            Unity.RegisterInstance(PathProvider);
            Unity.RegisterType<IUserProfilesConfiguration, UserProfilesConfiguration>(new ContainerControlledLifetimeManager());
            Unity.RegisterType<IPreferenceRepository, PreferencesRepository>(new ContainerControlledLifetimeManager());
            // The preferences are kept beside devMode.prefs, in the machine's configuration folder.
            var configurationRoot = PathProvider.GetRoot(PathClassifications.CommonConfigurationData).FullName;
            Unity.RegisterInstance<IPreferencesStorage>(new FileBasedPreferencesStorage(
                Path.Combine(configurationRoot, "IntelliForms.prefs")));
            Unity.RegisterType<IProfileFormResolver, ProfileFormResolver>(new ContainerControlledLifetimeManager());
            Unity.RegisterType<ITopLevelRegionManager, TopLevelRegionManager>(new ContainerControlledLifetimeManager());
            Unity.RegisterType<IAccessVerifier, AccessVerifier>(new ContainerControlledLifetimeManager());

            // The form locks: a form opens only when an installed program's product (looked up in
            // the product table, which ships empty) covers its agency. The installed programs are
            // in the application's preferences, which activation writes.
            Unity.RegisterInstance(new Sollavo.Core.Preferences.PreferenceRepository(new FilePreferencesStorage(
                Path.Combine(configurationRoot, "Sollavo.prefs"))));
            Unity.RegisterInstance(new ProductCodeLookup());
            // The products by program code (016's sign-in views and 009's About), read from the
            // product table, which ships empty here too.
            Unity.RegisterInstance(new PubLookup(Stream.Null));
            Unity.RegisterType<IFormAuthorizer, FormAuthorizer>(new ContainerControlledLifetimeManager());

            // Records (cached manifests, form masters and the like, binary records all) are kept
            // under the program's data folder.
            var dataAccessor = new FileDataAccessor(PathProvider.GetRoot(PathClassifications.Application).FullName);
            dataAccessor.RegisterSerializer(new BinaryDataSerializer());
            Unity.RegisterInstance<IDataAccessor>(dataAccessor);

            // The form masters of every year, as 006's updater lays them out under the data
            // folder's Assets: Assets/{year}/Masters (Latest, Original, Patches) read by 026's
            // file-based repository, the year's manifests (app manifest IF.mft) in
            // Assets/{year}/Manifests served through the data accessor, told of changes by the
            // monitor that the updater signals; customized masters in Assets/{year}/Masters/Customized.
            // The years are read again on any year's change (the factory is asked for on subscribing),
            // so a year that an update adds is heard.
            var dataRoot = PathProvider.GetRoot(PathClassifications.Application).FullName;
            var assetsRoot = Path.Combine(dataRoot, BaseManifestServer.AssetsFolder);
            var formMasters = new FileBasedMultiYearFormMasterRepository(dataRoot, AvailableYears(assetsRoot),
                year => CreateYearRepository(assetsRoot, year, dataAccessor),
                Observable.Defer(() => Mef.GetExportedValue<IManifestChangeMonitorFactory>().ManifestChanged));
            Unity.RegisterInstance<IFileBasedMultiYearFormMasterRepository>(formMasters);
            Unity.RegisterInstance<IMultiYearFormMasterRepository>(formMasters);
            Unity.RegisterInstance<IMultiYearCustomizedMasterRepository>(new FileBasedMultiYearCustomizedMasterRepository(assetsRoot));
            Unity.RegisterInstance<IFormPropertiesLoader>(new MultiYearFormPropertiesLoader(formMasters));
            var formsetFactory = new MultiYearFormsetFactory(formMasters);
            Unity.RegisterInstance<IMultiYearFormsetFactory>(formsetFactory);
            Unity.RegisterInstance<IFormsetPreCalculateInterceptor>(formsetFactory);

            // The root context of the program's container storage, over its data folder. Its
            // filter enciphers what is written and deciphers what is read; reading always
            // deciphers, so the filter must be applied on writing too, or nothing written reads back.
            Unity.RegisterInstance<IContainerContext>(new ContainerContext(PathProvider.GetRoot(PathClassifications.Application).FullName, true));

            // The update servers' list (CSV: Year, Server, ServerType) that ships with the program,
            // in the program folder where the build puts it: the Update plugin reads it by its path,
            // and IServerInfo (006's ServerInfoAdapter) answers from it, read when first asked for.
            var serverInfoPath = Path.Combine(PathProvider.GetRoot(PathClassifications.Root).FullName, "ServerInfo.csv");
            Unity.RegisterInstance<IServerInfoPathProvider>(new ServerInfoPathProvider(serverInfoPath));
            Unity.RegisterFactory<IServerInfo>(c => ServerInfoAdapter.FromFile(serverInfoPath), new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// The years of the Assets folder (its subfolders named by a year), read anew on each
        /// enumeration, so a year that an update adds is seen.
        /// </summary>
        private static IEnumerable<int> AvailableYears(string assetsRoot)
        {
            if (!Directory.Exists(assetsRoot))
                yield break;
            foreach (var folder in Directory.EnumerateDirectories(assetsRoot))
            {
                int year;
                if (int.TryParse(Path.GetFileName(folder), out year))
                    yield return year;
            }
        }

        /// <summary>
        /// One year's master repository and manifest server, each knowing the other.
        /// </summary>
        private Tuple<IFormMasterRepository, IManifestServer> CreateYearRepository(string assetsRoot, int year, IDataAccessor dataAccessor)
        {
            var repository = new FileBasedFormMasterRepository(Path.Combine(assetsRoot, year.ToString(), "Masters"));
            var manifestServer = new ManifestServer(year.ToString(), "IF.mft", dataAccessor,
                Mef.GetExportedValue<IManifestChangeMonitorFactory>().GetChangeMonitor(year));
            manifestServer.MasterRepository = repository;
            repository.ManifestServer = manifestServer;
            return Tuple.Create<IFormMasterRepository, IManifestServer>(repository, manifestServer);
        }

        /// <summary>
        /// Every exported IntelliFormsContainerExtension of the given parts. 019's PrintingExtension,
        /// which derives from UnityContainerExtension itself, is added by name with the program's parts.
        /// </summary>
        private void AddContainerExtensions()
        {
            foreach (var extension in Mef.GetExportedValues<IntelliFormsContainerExtension>())
            {
                Unity.AddExtension(extension);
            }
        }

        /// <summary>
        /// The exports of T in ascending "order"; one without an order sorts as 0.
        /// </summary>
        public IEnumerable<Lazy<T, IDictionary<string, object>>> Ordered<T>()
        {
            return Mef.GetExports<T, IDictionary<string, object>>()
                .OrderBy(export => export.Metadata.TryGetValue(OrderMetadata, out var order) ? Convert.ToDouble(order) : 0d)
                .ToList();
        }

        /// <summary>
        /// Runs after the shell window shows.
        /// </summary>
        public Task RunStartupListenersAsync()
        {
            return RunAsync(Ordered<IApplicationStartupListener>(), listener => listener.OnApplicationStartup());
        }

        /// <summary>
        /// A closing listener that throws OperationCanceledException (the user canceled saving the
        /// open clients) stops the close: the listeners after it do not run and the exception
        /// reaches the caller.
        /// </summary>
        public Task RunClosingListenersAsync()
        {
            return RunAsync(Ordered<IApplicationClosingListener>(), listener => listener.OnApplicationClosing(), true);
        }

        public Task RunClosedListenersAsync()
        {
            return RunAsync(Ordered<IApplicationClosedListener>(), listener => listener.OnApplicationClosed());
        }

        /// <summary>
        /// One after another; a listener that fails is logged and the next one runs, unless it is
        /// cancelable and canceled.
        /// </summary>
        private static async Task RunAsync<T>(IEnumerable<Lazy<T, IDictionary<string, object>>> listeners, Func<T, Task> run, bool cancelable = false)
        {
            foreach (var listener in listeners)
            {
                try
                {
                    await run(listener.Value);
                }
                catch (Exception ex) when (!(cancelable && ex is OperationCanceledException))
                {
                    Log.Error(ex, nameof(IntelliFormsComposition), typeof(T).Name + " failed", ex.Message);
                }
            }
        }

        public void Dispose()
        {
            Mef.Dispose();
            Unity.Dispose();
        }
    }
}
