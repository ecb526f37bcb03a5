using Unity.Builder.Strategy;
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Unity.Builder;
using Unity.Policy;

namespace Sollavo.IntelliForms.Infrastructure.MefUnityIntegration
{
    /// <summary>
    /// Integrates MEF concepts: the parts can be defined in a number of terms, such as using any attribute that represents
    /// an export (as opposed to preselecting a name). Therefore, is necessary that the express the choice of the 
    /// instance in a more flexible manner. Parts can be directly discovered via the reflection, and therefore in general
    /// are not known in advance at the time of registration with Unity.
    /// </summary>
    class MefCreationStrategy : BuilderStrategy
    {
        private readonly CompositionContainer _container;

        public MefCreationStrategy(CompositionContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Take(2) is enough to detect more than one export, which throws
        /// ImportCardinalityMismatchException. Returns null when there is none. Memoize avoids
        /// re-running the query.
        /// </summary>
        private static Lazy<object> Resolve(ExportProvider exportProvider, Type type, string name)
        {
            var lazys = exportProvider.GetExports(type, null, name)
                                      .Where(e => !UnityExportDefinition.IsUnityExport(e))
                                      .Take(2)
                                      .Memoize();

            if (lazys.Count() > 1)
                throw new ImportCardinalityMismatchException();

            return lazys.FirstOrDefault();
        }

        public override void PreBuildUp(IBuilderContext context)
        {
            // An earlier strategy, such as the IEnumerable one, already produced the object.
            if (context.BuildComplete)
                return;

            // Keys with a Unity type mapping are left to Unity, so registered mappings take
            // precedence over MEF exports.
            var mapping = context.Policies.Get<IBuildKeyMappingPolicy>(context.OriginalBuildKey);
            if (mapping != null)
                return;

            var key = context.BuildKey;
            Lazy<object> lazy = Resolve(_container, key.Type, key.Name);

            // No MEF export, so Unity builds the type normally.
            if (lazy == null)
                return;
            // The export is instantiated here; BuildComplete stops Unity from constructing another
            // instance.
            context.Existing = lazy.Value;
            context.BuildComplete = true; 
        }
    }
}
