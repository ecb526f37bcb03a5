/*
 * Wraps a non-null MEF composition container as a Unity builder policy, so build strategies can
 * fetch that container from the build context's policy list.
 */
using Unity.Policy;

namespace Sollavo.IntelliForms.Infrastructure.MefUnityIntegration
{
    public class CompositionContainerPolicy : ICompositionContainerPolicy, IBuilderPolicy
    {
        public CompositionContainerPolicy(System.ComponentModel.Composition.Hosting.CompositionContainer container)
        {
            if (container == null) throw new System.ArgumentNullException(nameof(container));

            Container = container;
        }

        public System.ComponentModel.Composition.Hosting.CompositionContainer Container { get; }
    }
}
