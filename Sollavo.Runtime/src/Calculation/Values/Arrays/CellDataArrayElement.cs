/*
 * Presents one cell of a CellDataArrayBase as ICellData without storing any value of its own.
 * Reading Value gives the override-aware effective value, while writing it sets the entered value,
 * which may become an override. CalculatedValue reads and writes the inner array directly, and
 * StaticValue is always Unset and ignores writes. Metadata goes through
 * CellDataArrayElementMetadata, which looks up the cell's provider in the array's CellMetadata
 * dictionary on first use and creates the dictionary or the provider only when an item is created
 * or a key is changed.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Metadata;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class CellDataArrayElement : ICellData, IItemWithMatrixPos<ICellData>
    {
        private readonly CellDataArrayBase _inner;
        private readonly MatrixPos _pos;

        public CellDataArrayElement(CellDataArrayBase inner, MatrixPos pos)
        {
            _inner = inner;
            _pos = pos;
        }

        public Variant EnteredValue => _inner.GetEnteredValue(_pos);

        public Variant CalculatedValue
        {
            get { return _inner.GetCalculatedValue(_pos); }
            set { _inner.SetCalculatedValue(_pos, value); }
        }

        public Variant StaticValue { get { return Variant.Unset; } set { } }

        public Variant Value
        {
            get { return _inner.GetValue(_pos); }
            set { _inner.SetEnteredValue(_pos, value); }
        }

        /// <summary>
        /// Each access builds a new metadata object, so its cached lookup lasts only as long as
        /// that object.
        /// </summary>
        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues => new CellDataArrayElementMetadata(_inner, _pos);

        ICellData IItemWithMatrixPos<ICellData>.Item => this;

        MatrixPos IItemWithMatrixPos<ICellData>.Position => _pos;

        public bool Created => false;

        public IMetadata Metadata => new MetadataAdapter(MetadataValues);
    }

    public class CellDataArrayElementMetadata : IItemProvider<MetadataKey, IMetadataValue>
    {
        private readonly ISupportCellMetadata _inner;
        private readonly MatrixPos _pos;
        /// <summary>
        /// Result of the first lookup, which may be null; _gotInnerProvider records that the lookup
        /// has happened.
        /// </summary>
        private IItemProvider<MetadataKey, IMetadataValue> _innerProvider;
        private bool _gotInnerProvider;

        public CellDataArrayElementMetadata(ISupportCellMetadata inner, MatrixPos pos)
        {
            _inner = inner;
            _pos = pos;
            _innerProvider = null;
        }

        private IItemProvider<MetadataKey, IMetadataValue> InnerProvider
        {
            get
            {
                // A miss is cached as well: once an instance has looked and found nothing, it does
                // not see a provider added later through another instance.
                if (!_gotInnerProvider)
                {
                    if (_inner.CellMetadata != null)
                    {
                        _inner.CellMetadata.TryGetValue(_pos, out _innerProvider);
                    }
                    _gotInnerProvider = true;
                }
                return _innerProvider;
            }
        }

        /// <summary>
        /// Reading InnerProvider first triggers the lookup, so _innerProvider is current when it is
        /// used.
        /// </summary>
        public int Count => InnerProvider != null ? _innerProvider.Count : 0;
        public IEnumerable<IMetadataValue> Items => InnerProvider != null ? _innerProvider.Items : Enumerable.Empty<IMetadataValue>();

        public IEnumerable<IMetadataValue> SortedItems => InnerProvider != null ? _innerProvider.SortedItems : Enumerable.Empty<IMetadataValue>();

        public bool IsReadOnly => false;

        public IMetadataValue GetItem(MetadataKey key)
        {
            if (InnerProvider != null)
            {
                return _innerProvider.GetItem(key);
            }
            return null;
        }

        private void ForceCreateInnerProvider()
        {
            // A provider already found or created is reused. Otherwise the position is looked up,
            // even after a cached miss, and a provider is created only if still missing. Before
            // the first lookup _innerProvider is always null.
            if (_innerProvider != null)
                return;
            if (_inner.CellMetadata != null && _inner.CellMetadata.TryGetValue(_pos, out _innerProvider))
            {
                _gotInnerProvider = true;
                return;
            }

            if (_inner.CellMetadata == null)
            {
                _inner.CellMetadata = new Dictionary<MatrixPos, IItemProvider<MetadataKey, IMetadataValue>>();
            }
            // The new provider builds a fresh MetadataValue for any key that is requested and not
            // yet present.
            _innerProvider = new DictionaryItemProvider<MetadataKey, IMetadataValue>(key => new MetadataValue(key));
            // Add is reached only when no provider was found for this position at the last lookup.
            _inner.CellMetadata.Add(_pos, _innerProvider);
            _gotInnerProvider = true;
        }

        public IMetadataValue GetOrCreateItem(MetadataKey key, out bool created)
        {
            ForceCreateInnerProvider();
            return _innerProvider.GetOrCreateItem(key, out created);
        }

        public bool ChangeKey(MetadataKey oldKey, MetadataKey newKey)
        {
            ForceCreateInnerProvider();
            return _innerProvider.ChangeKey(oldKey, newKey);
        }

        /// <summary>
        /// Unlike GetOrCreateItem, this never creates a provider; with none present it returns
        /// false.
        /// </summary>
        public bool Delete(MetadataKey key)
        {
            if (InnerProvider != null)
            {
                return _innerProvider.Delete(key);
            }
            return false;
        }
    }
}
