/*
 * Presents an ICellData as a runtime element, converting between Variant and RuntimeValue on every
 * property access. The wrapped data is the only state, so reads reflect the current cell and
 * setters write straight through to it.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Calculation.Values
{
    public class RuntimeElementAdapter
        : IRuntimeElement, IHasMetadata
    {
        readonly ICellData _data;

        public RuntimeElementAdapter(ICellData data)
        {
            _data = data;
        }

        public static RuntimeElementAdapter FromICellData(ICellData value)
        {
            return new RuntimeElementAdapter(value);
        }

        public IMetadata Metadata
        {
            get
            {
                IItemProvider<MetadataKey, IMetadataValue> itemProvider = _data.MetadataValues;
                // A new MetadataAdapter is built on each read, and a cell with no metadata
                // provider yields null rather than an empty adapter.
                return itemProvider == null ? null : new MetadataAdapter(itemProvider);
            }
        }

        public RuntimeValue EnteredValue => RuntimeValue.FromVariant(_data.EnteredValue);

        public RuntimeValue CalculatedValue
        {
            get { return RuntimeValue.FromVariant(_data.CalculatedValue); }
            set
            {
                _data.CalculatedValue = value.Variant;
            }
        }

        public RuntimeValue Value
        {
            get { return RuntimeValue.FromVariant(_data.Value); }
            set
            {
                _data.Value = value.Variant;
            }
        }

        public bool IsOverridden => _data.IsOverridden();

        public bool IsCalculated => _data.IsCalculated();

        /// <summary>
        /// A missing static value and one that is present but not set both give false.
        /// </summary>
        public bool HasStaticValue => _data.StaticValue != null && _data.StaticValue.IsSet;

        public virtual void ClearOverride()
        {
            _data.ClearOverride();
        }

        /// <summary>
        /// Derived elements use this protected method to drop the calculated value; publicly, the
        /// type exposes only ClearOverride.
        /// </summary>
        protected void ClearCalculatedValue()
        {
            _data.ClearCalculated();
        }
    }
}
