/*
 * Marks an object that carries an IMetadata bag.
 */
namespace Sollavo.Core.Metadata
{
    public interface IHasMetadata
    {
        IMetadata Metadata { get; }
    }
}
