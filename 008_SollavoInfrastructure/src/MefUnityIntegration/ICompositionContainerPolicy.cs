using System.ComponentModel.Composition.Hosting;
using Unity.Policy;

namespace Sollavo.Infrastructure.MefUnityIntegration
{
    public interface ICompositionContainerPolicy : IBuilderPolicy
    {
        /// <summary>
        /// Gives the Unity build pipeline access to a MEF CompositionContainer.
        /// </summary>
        CompositionContainer Container { get; }
    }
}
