using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using Unity;
using Unity.Extension;

namespace Sollavo.Infrastructure.MefUnityIntegration
{
    public class MefCreationExtension : UnityContainerExtension
    {
        private readonly CompositionContainer _container;


        /// <summary>
        /// Create a new composition container using the <paramref name="unity"/> as a backup for imports that are not found
        /// in the <paramref name="mef"/>.
        /// A composition batch is setup where both the <see cref="CompositionContainer"/> and the <see cref="IUnityContainer"/>
        /// is exported.  This way they are shared objects to all imports.
        /// Finally the composition batch is composed.
        /// </summary>
        /// <param name="unity">
        /// The unity container that will be the backup container for exports that are not found in the <paramref name="mef"/>.
        /// </param>
        /// <param name="mef">
        /// The type catalog to use for satisfying imports.
        /// </param>
        /// <param name="isThreadSafe">
        /// If the composition container should be thread safe.
        /// </param>
        public static CompositionContainer RegisterCatalog(Unity.IUnityContainer unity, ComposablePartCatalog mef, bool isThreadSafe = false)
        {
            // The tracking extension's Provider becomes the container's fallback export provider.
            // This lets Unity registrations satisfy imports that the catalog does not.
            var registrationTrackingExtension = new RegistrationTrackingExtension();

            unity.AddExtension(registrationTrackingExtension);

            var exportProvider = new CatalogExportProvider(mef, isThreadSafe);
            var compositionContainer = new CompositionContainer(mef, isThreadSafe, registrationTrackingExtension.Provider);
            exportProvider.SourceProvider = compositionContainer;

            unity.AddExtension(new MefCreationExtension(compositionContainer));

            // Exporting both containers lets any part import either one as a shared instance.
            var batch = new CompositionBatch();
            batch.AddExportedValue(compositionContainer);
            batch.AddExportedValue(unity);
            compositionContainer.Compose(batch);

            return compositionContainer;
        }

        private MefCreationExtension(CompositionContainer container)
        {
            _container = container;
        }

        protected override void Initialize()
        {
            // Setup runs before PreCreation, so enumerables are finished first.
            // MefCreationStrategy then sees BuildComplete and skips them. PostInitialization
            // satisfies MEF imports on objects built by Unity.
            this.Context.Strategies.Add(new EnumerableResolutionStrategy(), Unity.Builder.UnityBuildStage.Setup);
            this.Context.Strategies.Add(new MefCreationStrategy(_container), Unity.Builder.UnityBuildStage.PreCreation);
            this.Context.Strategies.Add(new SatisfyImportsStrategy(_container), Unity.Builder.UnityBuildStage.PostInitialization);

            // Registered for the open Lazy<> type, so it applies to every Lazy<T> request.
            this.Context.Policies.Set(typeof(System.Lazy<>), typeof(Unity.Policy.ResolveDelegateFactory), new Unity.Policy.ResolveDelegateFactory(new LazyResolveBuildPlanPolicy().GetResolver));
            
            // Default policy, read with a null key by EnumerableResolutionStrategy.
            this.Context.Policies.Set(null, typeof(ICompositionContainerPolicy), new CompositionContainerPolicy(_container));
        }
    }
}
