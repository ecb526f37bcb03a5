using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.ReflectionModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CommonServiceLocator;
using Sollavo.Core.Storage;
using Sollavo.IntelliForms.About;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BlankForms;
using Sollavo.IntelliForms.ClientForms;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.Infrastructure.Services;
using Sollavo.IntelliForms.Infrastructure.Settings;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.IntelliForms.Printing.Services;
using Sollavo.IntelliForms.Profiles;
using Sollavo.IntelliForms.TaxManager;
using Sollavo.Metadata;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Taxes;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Start
{
    /// <summary>
    /// The start's composition, built headless through IntelliFormsComposition
    /// as App builds it, without the window.
    /// </summary>
    public class StartTests
    {
        public static readonly List<string> Started = new List<string>();

        public interface IExtensionMark { }
        public class ExtensionMark : IExtensionMark { }

        public class MarkingExtension : IntelliFormsContainerExtension
        {
            protected override void Initialize()
            {
                Container.RegisterType<IExtensionMark, ExtensionMark>(new ContainerControlledLifetimeManager());
            }
        }

        [Export(typeof(IApplicationStartupListener)), ExportMetadata("order", 5)]
        public class Late : IApplicationStartupListener
        {
            public Task OnApplicationStartup() { lock (Started) Started.Add("late"); return Task.CompletedTask; }
        }

        [Export(typeof(IApplicationStartupListener)), ExportMetadata("order", -3)]
        public class Early : IApplicationStartupListener
        {
            public async Task OnApplicationStartup() { await Task.Yield(); lock (Started) Started.Add("early"); }
        }

        [Export(typeof(IApplicationStartupListener))]
        public class Failing : IApplicationStartupListener
        {
            public Task OnApplicationStartup() { lock (Started) Started.Add("failing"); throw new InvalidOperationException(); }
        }

        [Fact]
        public async Task CompositionAddsTheExtensionsAndRunsTheStartupListenersInOrder()
        {
            Started.Clear();
            using var composition = new IntelliFormsComposition(
                new TypeCatalog(typeof(MarkingExtension), typeof(Late), typeof(Early), typeof(Failing)));

            // The locator reaches Unity's registrations through MEF, over the bridge.
            var regionManager = ServiceLocator.Current.GetInstance<ITopLevelRegionManager>();
            Assert.IsType<TopLevelRegionManager>(regionManager);
            Assert.Same(composition.Unity.Resolve<ITopLevelRegionManager>(), regionManager);
            Assert.IsType<ExtensionMark>(composition.Unity.Resolve<IExtensionMark>());

            // A failing listener does not stop the ones after it; one without an order runs as 0.
            await composition.RunStartupListenersAsync();
            Assert.Equal(new[] { "early", "failing", "late" }, Started);
        }

        /// <summary>
        /// The types of the program's part assemblies that this host can load and MEF can read;
        /// the others name WPF (PresentationCore, WindowsBase, System.Xaml, System.Printing) in
        /// their base class, fields, constructor or attributes, where AssemblyCatalog fails.
        /// </summary>
        private static IEnumerable<Type> LoadableTypes()
        {
            foreach (var name in IntelliFormsComposition.PartAssemblies)
            {
                Type[] types;
                try { types = Assembly.Load(name).GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var type in types.Where(t => t != null))
                {
                    try
                    {
                        new TypeCatalog(type).Parts.ToList().ForEach(p => { p.ExportDefinitions.ToList(); p.ImportDefinitions.ToList(); });
                    }
                    catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
                    {
                        continue;
                    }
                    yield return type;
                }
            }
        }

        /// <summary>
        /// The program's parts, composed as the start composes them (019's
        /// PrintingExtension left out, its three registrations over 028's print services, which
        /// need System.Printing, stood in for). MEF rejects none of them, and the three managers'
        /// view models, TaxManagerOpener and the About dialog's view model compose. Their
        /// constructors build WPF objects, so none is created here.
        /// </summary>
        [Fact]
        public void EveryPartOfTheProgramComposes()
        {
            using var composition = new IntelliFormsComposition(new TypeCatalog(LoadableTypes()));
            composition.Unity.RegisterFactory<PrintHelper>(c => throw new PlatformNotSupportedException());
            composition.Unity.RegisterFactory<IFormPrinter>(c => throw new PlatformNotSupportedException());
            composition.Unity.RegisterFactory<IPrintServices>(c => throw new PlatformNotSupportedException());
            // Two parts of the shared libraries import the document database of another program
            // (Sollavo.Core.Data.IDatabase); the desktop program has none, and nothing imports them.
            var noDatabase = new[] { typeof(DatabaseQueryableDataSourceFactory), typeof(ReturnNameDirectory) };

            var rejected = new List<string>();
            foreach (var part in composition.Mef.Catalog.Parts.Where(p => !noDatabase.Contains(ReflectionModelServices.GetPartType(p).Value)))
            {
                foreach (var import in part.ImportDefinitions)
                {
                    try { composition.Mef.GetExports(import); }
                    catch (ImportCardinalityMismatchException) { rejected.Add(part + ": " + import.ContractName); }
                }
            }
            Assert.True(rejected.Count == 0, "Rejected:\n" + string.Join("\n", rejected));

            foreach (var type in new[] { typeof(ClientFormsManagerViewModel), typeof(BlankFormsManagerViewModel), typeof(ProfilesManagerViewModel), typeof(TaxManagerOpener) })
            {
                Assert.Single(composition.Mef.GetExports(type, null, null));
            }
            // Unity builds About's view model over its importing constructor.
            var about = typeof(AboutDialogViewModel).GetConstructors().Single(c => c.IsDefined(typeof(ImportingConstructorAttribute)));
            foreach (var parameter in about.GetParameters())
            {
                Assert.NotEmpty(composition.Mef.GetExports(parameter.ParameterType, null, null));
            }
        }

        public static readonly List<string> Closing = new List<string>();

        [Export(typeof(IApplicationClosingListener)), ExportMetadata("order", 1)]
        public class CancelingSave : IApplicationClosingListener
        {
            public Task OnApplicationClosing() { Closing.Add("cancel"); throw new TaskCanceledException("Saving was canceled"); }
        }

        [Export(typeof(IApplicationClosingListener)), ExportMetadata("order", 2)]
        public class LaterClosing : IApplicationClosingListener
        {
            public Task OnApplicationClosing() { Closing.Add("later"); return Task.CompletedTask; }
        }

        /// <summary>
        /// A closing listener that cancels (TaxManagerOpener when the user
        /// cancels the save prompt) stops the close; App keeps the window open on it.
        /// </summary>
        [Fact]
        public async Task AClosingListenerThatCancelsStopsTheClose()
        {
            Closing.Clear();
            using var composition = new IntelliFormsComposition(new TypeCatalog(typeof(CancelingSave), typeof(LaterClosing)));

            await Assert.ThrowsAsync<TaskCanceledException>(composition.RunClosingListenersAsync);
            Assert.Equal(new[] { "cancel" }, Closing);
        }

        /// <summary>
        /// Stands in for the preferences' storage (018's storages do not build yet): nothing
        /// stored.
        /// </summary>
        private class NoStoredPreferences : IPreferencesStorage
        {
            public void Save(IMetadataReadonly metadata) { }
            public IEnumerable<KeyValuePair<MetadataKey, object>> Load() { return Enumerable.Empty<KeyValuePair<MetadataKey, object>>(); }
        }

        [Export(typeof(IFolderBrowseDialogPresenter))]
        public class PickedFolders : IFolderBrowseDialogPresenter
        {
            public static Queue<string> Picks;
            public static readonly List<string> StartedAt = new List<string>();
            public string ShowDialog(string selectedDataPath) { StartedAt.Add(selectedDataPath); return Picks.Count > 0 ? Picks.Dequeue() : null; }
        }

        [Export(typeof(IDataLocationDialogPresenter))]
        public class LocationDialogs : IDataLocationDialogPresenter
        {
            public static readonly List<string> Shown = new List<string>();
            public void ShowUnavailableDialog() { Shown.Add("unavailable"); }
            public void ShowInvalidDialog() { Shown.Add("invalid"); }
        }

        /// <summary>
        /// "Select Another Location" (the command SafePathExecuter imports) asks
        /// again for a folder that cannot be written, and makes the one picked the selected data path.
        /// </summary>
        [Fact]
        public void SelectAnotherLocationMakesAWritableFolderTheSelectedDataPath()
        {
            var folder = Directory.CreateTempSubdirectory("start-data-path").FullName;
            var file = Path.Combine(folder, "file");
            File.WriteAllText(file, "");
            var underAFile = Path.Combine(file, "data");
            try
            {
                using var composition = new IntelliFormsComposition(new TypeCatalog(typeof(ChangeDataPathCommand), typeof(DataPathRepository),
                    typeof(PathAccessVerifier), typeof(PickedFolders), typeof(LocationDialogs)));
                composition.Unity.RegisterInstance<IPreferencesStorage>(new NoStoredPreferences());
                var preferences = composition.Unity.Resolve<IPreferenceRepository>();
                preferences.SetValue(InfrastructureMetadataKeys.SelectedFormsPathKey, underAFile);
                PickedFolders.Picks = new Queue<string>(new[] { underAFile, folder });

                composition.Mef.GetExportedValue<System.Windows.Input.ICommand>("ChangeDataPathCommand").Execute(null);

                Assert.Equal(new[] { underAFile, underAFile }, PickedFolders.StartedAt);
                Assert.Equal(new[] { "unavailable" }, LocationDialogs.Shown);
                Assert.Equal(folder, preferences.GetValue(InfrastructureMetadataKeys.SelectedFormsPathKey));
                Assert.Equal(new[] { folder }, preferences.GetValue(InfrastructureMetadataKeys.SavedFormsPathKey).Paths);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheAccessVerifierOfTheStartChecksTheFoldersThePreferencesName()
        {
            var folder = Directory.CreateTempSubdirectory("start-access").FullName;
            var file = Path.Combine(folder, "file");
            File.WriteAllText(file, "");
            var underAFile = Path.Combine(file, "data");
            try
            {
                using var composition = new IntelliFormsComposition(new TypeCatalog(typeof(PathAccessVerifier)));
                composition.Unity.RegisterInstance<IPreferencesStorage>(new NoStoredPreferences());
                var preferences = composition.Unity.Resolve<IPreferenceRepository>();
                var verifier = composition.Unity.Resolve<IAccessVerifier>();

                // Nothing selected or saved yet: no folder to check passes.
                Assert.False(verifier.VerifyAccessToSelectedFormsPath());
                Assert.False(verifier.VerifyAccessToSavedFormsPath());
                Assert.Empty(verifier.VerifyAccessToDataPaths());

                preferences.SetValue(InfrastructureMetadataKeys.SelectedFormsPathKey, folder);
                preferences.SetValue(InfrastructureMetadataKeys.SavedFormsPathKey,
                    new FormsSavedFormsPathSettings(new[] { folder, underAFile }, underAFile));
                Assert.True(verifier.VerifyAccessToSelectedFormsPath());
                Assert.False(verifier.VerifyAccessToSavedFormsPath());
                Assert.Equal(new[] { underAFile }, verifier.VerifyAccessToDataPaths());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
