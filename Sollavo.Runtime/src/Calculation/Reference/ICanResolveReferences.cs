/*
 * Exposes the resolver that turns references into values.
 */
namespace Sollavo.Runtime.Calculation.Reference
{
    public interface ICanResolveReferences
    {
        IReferenceValueResolver ReferenceResolver { get; }
    }
}
