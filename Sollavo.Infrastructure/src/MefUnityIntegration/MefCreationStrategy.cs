using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Unity.Builder;
using Unity.Strategies;

namespace Sollavo.Infrastructure.MefUnityIntegration
{
    internal class MefCreationStrategy : BuilderStrategy
    {
        private readonly CompositionContainer _container;

        public MefCreationStrategy(CompositionContainer container)
        {
            _container = container;
        }

        private static Lazy<object> Resolve(ExportProvider exportProvider, Type type, string name)
        {
            // Take(2) is enough to detect ambiguity without enumerating every export. Memoize
            // makes Count and FirstOrDefault share that single enumeration.
            var exports = exportProvider.GetExports(type, null, name).Where(e => !UnityExportDefinition.IsUnityExport(e)).Take(2).Memoize();
            if (exports.Count() > 1)
            {
                // More than one non-Unity export is an ambiguous single import.
                throw new ImportCardinalityMismatchException();
            }

            // No export gives null, leaving the build to Unity.
            return exports.FirstOrDefault();
        }

        public override void PreBuildUp(ref BuilderContext context)
        {
            if (context.BuildComplete)
                return;
            
            // Types with a Unity mapping are always left to Unity. The mapping stage runs before
            // this one, so a mapped request builds a type other than the one asked for.
            if (context.Type != context.RegistrationType)
                return;

            var value = Resolve(_container, context.Type, context.Name);
            if (value == null)
                return;
            
            // Reading Value makes MEF create the part here.
            context.Existing = value.Value;
            context.BuildComplete = true;
        }
    }
}
