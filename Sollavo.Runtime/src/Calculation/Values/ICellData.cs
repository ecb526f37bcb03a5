using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Calculation.Values
{
    /// <summary>
    /// The data of one cell: its value slot together with its metadata.
    /// </summary>
    public interface ICellData : IValueSlot, IMetadataItemProvider, IHasMetadata
    {
    }
}
