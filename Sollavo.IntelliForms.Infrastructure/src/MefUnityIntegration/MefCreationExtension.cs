/*
 * Connects MEF to a Unity container. RegisterCatalog builds a composition container over a
 * catalog, with a tracking extension's provider as an extra export source, and adds this
 * extension. Initialize then installs three strategies and two policies. Enumerable resolution
 * runs at Setup, MEF creation at PreCreation and import satisfaction at PostInitialization. Lazy<>
 * gets its own build plan, and the composition container is stored as a default policy for the
 * strategies to read.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using Unity;
using Unity.Builder;
using Unity.Builder.Strategy;
using Unity.Extension;
using Unity.Policy;

namespace Sollavo.IntelliForms.Infrastructure.MefUnityIntegration
{
    /// <summary>
    /// Unity extension that supports the injection of MEF composed parts
    /// </summary>
    public class MefCreationExtension : UnityContainerExtension
    {
        private readonly CompositionContainer _container;

        /// <summary>
        /// isThreadSafe is passed through to MEF. The returned container is the same one the
        /// extension and its strategies use.
        /// </summary>
        public static CompositionContainer RegisterCatalog(IUnityContainer unity, ComposablePartCatalog mef, bool isThreadSafe = false)
        {
            // The tracker is attached to Unity so that its Provider can be handed to the
            // composition container as an additional export provider.
            var tracker = new RegistrationTrackingExtension();
            unity.AddExtension(tracker);

            var exportProvider = new CatalogExportProvider(mef, isThreadSafe);
            var providers = new ExportProvider[] { tracker.Provider };
            var container = new CompositionContainer(mef, isThreadSafe, providers);

            exportProvider.SourceProvider = container;
            unity.AddExtension(new MefCreationExtension(container));

            // Exports the composition container and the Unity container themselves, so MEF parts
            // can import either one.
            var batch = new CompositionBatch();
            batch.AddExportedValue(container);
            batch.AddExportedValue(unity);

            container.Compose(batch);

            return container;
        }

        /// <summary>
        /// Private, so the extension can only be created through RegisterCatalog.
        /// </summary>
        private MefCreationExtension(CompositionContainer container)
        {
            _container = container;
        }

        protected override void Initialize()
        {
            Context.Strategies.Add(new EnumerableResolutionStrategy(), UnityBuildStage.Setup);
            Context.Strategies.Add(new MefCreationStrategy(_container), UnityBuildStage.PreCreation);
            Context.Strategies.Add(new SatisfyImportsStrategy(_container), UnityBuildStage.PostInitialization);
            // Keyed on the open Lazy<> type, so it applies to every closed Lazy<T> that Unity
            // builds.
            Context.Policies.Set<IBuildPlanPolicy>(new LazyResolveBuildPlanPolicy(), typeof(System.Lazy<>));
            // Set as a default rather than per key, which is why EnumerableResolutionStrategy can
            // read it with a null build key.
            Context.Policies.SetDefault<ICompositionContainerPolicy>(
                new CompositionContainerPolicy(_container));
        }
    }
}
