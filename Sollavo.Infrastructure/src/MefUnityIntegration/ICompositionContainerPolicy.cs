/*
 * Exposes the MEF CompositionContainer that a policy supplies.
 */
using System.ComponentModel.Composition.Hosting;

namespace Sollavo.Infrastructure.MefUnityIntegration
{
    public interface ICompositionContainerPolicy
    {
        CompositionContainer Container { get; }
    }
}
