using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommonServiceLocator;
using Prism.Events;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.Infrastructure.Settings;
using Sollavo.Metadata;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Start
{
    /// <summary>
    /// Issue 14: the start's composition, built headless through IntelliFormsComposition as App
    /// builds it, without the window.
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
        public async Task CompositionRegistersTheServicesAddsTheExtensionsAndRunsTheStartupListenersInOrder()
        {
            Started.Clear();
            using var composition = new IntelliFormsComposition(
                new TypeCatalog(typeof(MarkingExtension), typeof(Late), typeof(Early), typeof(Failing)));

            Assert.IsType<EventAggregator>(composition.Unity.Resolve<IEventAggregator>());
            Assert.Same(composition.PathProvider, composition.Unity.Resolve<Sollavo.Core.IO.PathProvider>());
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
        /// Stands in for the preferences' storage (018's storages do not build yet): nothing
        /// stored.
        /// </summary>
        private class NoStoredPreferences : IPreferencesStorage
        {
            public void Save(IMetadataReadonly metadata) { }
            public IEnumerable<KeyValuePair<MetadataKey, object>> Load() { return Enumerable.Empty<KeyValuePair<MetadataKey, object>>(); }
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
