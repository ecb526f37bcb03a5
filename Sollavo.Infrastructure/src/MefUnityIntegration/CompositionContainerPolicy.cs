/*
 * Wraps a non-null MEF CompositionContainer as a Unity policy, so builder strategies can fetch it
 * through ICompositionContainerPolicy.
 */
using System;
using System.ComponentModel.Composition.Hosting;

namespace Sollavo.Infrastructure.MefUnityIntegration
{
    public class CompositionContainerPolicy : ICompositionContainerPolicy
    {
        public CompositionContainerPolicy(CompositionContainer container)
        {
            if (container == null)
                throw new ArgumentNullException("container");

            this.Container = container;
        }

#region ICompositionContainerPolicy Members

        public CompositionContainer Container { get; }

#endregion
    }
}
