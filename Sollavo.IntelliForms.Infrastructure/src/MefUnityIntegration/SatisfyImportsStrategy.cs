/*
 * A Unity build strategy that runs after Unity builds up an object and has a MEF container satisfy
 * that object's imports. It does nothing if the build context is already marked complete.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Unity.Builder;
using Unity.Builder.Strategy;

namespace Sollavo.IntelliForms.Infrastructure.MefUnityIntegration
{
    public class SatisfyImportsStrategy : BuilderStrategy
    {
        private readonly CompositionContainer _container;

        public SatisfyImportsStrategy(CompositionContainer container)
        {
            _container = container;
        }

        public override void PostBuildUp(IBuilderContext context)
        {
            if (context.BuildComplete) return;
            // SatisfyImportsOnce fills the imports without tracking the object for later
            // recomposition.
            AttributedModelServices.SatisfyImportsOnce(_container, context.Existing);
        }
    }
}
