/*
 * Exposes an indirect IReference held by the implementer.
 */
namespace Sollavo.Runtime.Calculation.Reference
{
    public interface IHasIndirectReference
    {
        IReference IndirectReference { get; }
    }
}
