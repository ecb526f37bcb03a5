/*
 * Exposes the factory that creates references.
 */
namespace Sollavo.Runtime.Calculation.Reference
{
    public interface IHasReferenceCreator
    {
        IReferenceCreator ReferenceCreator { get; }
    }
}
