/*
 * Represents a single cell of a DataArrayBase as ICellData by holding the array and a position and
 * forwarding each read and write to the array's value methods. Because it stores no value of its
 * own, an element always reflects the array's current contents.
 */
namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    using Sollavo.Core;
    using Sollavo.Core.Collections;
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Metadata;
    using Sollavo.Core.Values;

    public class DataArrayElement : ICellData, IItemWithMatrixPos<ICellData>
    {
        private readonly DataArrayBase _inner;
        private readonly MatrixPos _pos;

        public DataArrayElement(DataArrayBase inner, MatrixPos pos)
        {
            _inner = inner;
            _pos = pos;
        }

        /// <summary>
        /// Reading the value gives the stored item, while writing it goes through SetEnteredValue
        /// and so bumps the array's version.
        /// </summary>
        public Variant EnteredValue => _inner.GetEnteredValue(_pos);

        public Variant CalculatedValue
        {
            get => _inner.GetCalculatedValue(_pos);
            set => _inner.SetCalculatedValue(_pos, value);
        }

        public Variant StaticValue
        {
            // There is no static value layer: reads give Unset and writes are discarded.
            get => Variant.Unset;
            set
            {
            }
        }

        public Variant Value
        {
            get => _inner.GetValue(_pos);
            set => _inner.SetEnteredValue(_pos, value);
        }

        /// <summary>
        /// A new metadata object is built on each access and shares the array and position rather
        /// than copying any metadata.
        /// </summary>
        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues => new CellDataArrayElementMetadata(_inner, _pos);

        ICellData IItemWithMatrixPos<ICellData>.Item => this;

        MatrixPos IItemWithMatrixPos<ICellData>.Position => _pos;

        public bool Created => false;

        public IMetadata Metadata => new MetadataAdapter(MetadataValues);
    }
}
