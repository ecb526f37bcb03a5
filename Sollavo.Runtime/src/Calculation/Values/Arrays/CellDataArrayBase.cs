/*
 * Wraps an inner IValueArray and layers per-cell overrides over it, so a cell can hold an entered
 * value that the inner array refuses to store. An override is filed under the row's Guid id when
 * the row has a non-empty one, and under the bare position otherwise; a position entry moves to
 * the Guid table the first time it is read after its row gains such an id. Most reads consult the
 * overrides before the inner array, while calculated values always go straight to the inner array.
 * ReplaceInner swaps the inner array and keeps the overrides, and it can skip the swap when the
 * new array compares equal. _version rises on value edits, structural edits and cache resets, and
 * the empty virtual hooks let subclasses react to changes. ICellData items are
 * CellDataArrayElement views that call back into this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class CellDataArrayBase : ICellDataArrayBase, IValueArray, ISupportCellMetadata
    {
        /// <summary>
        /// Process-wide switch for the equality shortcut in ReplaceInner. It starts true and is
        /// then overwritten from the "CheckArrayEquality" app setting when that setting exists.
        /// </summary>
        private static bool _checkArrayEquality;
        static CellDataArrayBase()
        {
            _checkArrayEquality = true;
            var checkEquality = System.Configuration.ConfigurationManager.AppSettings["CheckArrayEquality"];
            if (checkEquality != null)
            {
                // bool.TryParse writes false when parsing fails, so any setting other than "true"
                // or "false" (case-insensitive) turns the check off.
                bool.TryParse(checkEquality, out _checkArrayEquality);
            }
        }
        /// <summary>
        /// Overrides for rows whose id is not a non-empty Guid, keyed by position. Null whenever no
        /// such override exists.
        /// </summary>
        private Dictionary<MatrixPos, Variant> _slipperyOverrides;
        /// <summary>
        /// Overrides keyed by row Guid and then column index. Lookups go through GetRowId(row), so
        /// an entry follows the row id rather than the row index. The field is null when no entries
        /// remain.
        /// </summary>
        private Dictionary<Guid, Dictionary<int, Variant>> _overrides;
        /// <summary>
        /// Copy of the inner row associations, made when _overrides is first created and dropped
        /// when it empties. While set, it is what RowAssociations returns.
        /// </summary>
        private RowAssociations _rowAssociations;

        private IValueArray _inner;
        private long _version;
        /// <summary>
        /// Size of the inner array when it was last assigned. ArrayEquals and ReplaceInner compare
        /// against these values.
        /// </summary>
        private int _originalNumRows;
        private int _originalNumCols;

        public CellDataArrayBase(IValueArray inner)
        {
            // A lazily evaluated inner array is wrapped in a CachedValueArray.
            _inner = inner.UsesLazyEvaluation ? CachedValueArray.Create(inner) : inner;
            _originalNumCols = _inner.NumCols;
            _originalNumRows = _inner.NumRows;
        }

        public IValueArray Inner => _inner;

        /// <summary>
        /// Per-cell metadata providers. CellDataArrayElementMetadata creates this dictionary and
        /// its entries on demand.
        /// </summary>
        IDictionary<MatrixPos, IItemProvider<MetadataKey, IMetadataValue>> ISupportCellMetadata.CellMetadata { get; set; }

        public long Version => _version;

        public bool Verify(MatrixPos pos, bool isZeroSignificant)
        {
            Variant overrideValue;
            if (HasOverrides && TryGetOverride(pos, out overrideValue))
            {
                return overrideValue.Verify(isZeroSignificant);
            }

            return _inner.Verify(pos, isZeroSignificant);
        }

        /// <summary>
        /// Two arrays are equal only if both are CellDataArrayBase instances with the same
        /// ContainerUniformId reference, the same original size and no overrides on either side,
        /// and their inner arrays also compare equal.
        /// </summary>
        public virtual bool ArrayEquals(IValueArray other)
        {
            // This test runs before the reference test, so while the inner array reports IsArrSync
            // even a comparison with itself returns false.
            if (_inner is DataArrayBase && ((DataArrayBase)_inner).IsArrSync)
                return false;
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            var typedOther = other as CellDataArrayBase;
            if (typedOther == null)
            {
                return false;
            }

            // ContainerUniformId is compared by reference. The base class returns null, so two
            // plain instances pass this step.
            if (!ReferenceEquals(ContainerUniformId, typedOther.ContainerUniformId))
            {
                return false;
            }

            if (_originalNumCols != typedOther._originalNumCols)
            {
                return false;
            }

            if (_originalNumRows != typedOther._originalNumRows)
            {
                return false;
            }

            if (HasOverrides || typedOther.HasOverrides)
            {
                return false;
            }

            return _inner.ArrayEquals(typedOther._inner);
        }

        public bool UsesArrayRefs => _inner.UsesArrayRefs;

        /// <summary>
        /// Writes through the IMatrix interface become entered values, so they may end up as
        /// overrides.
        /// </summary>
        void IMatrixWithSetItem<Variant>.SetItem(MatrixPos position, Variant item)
        {
            SetEnteredValue(position, item);
        }


        void IValueArray.Initialize(int numRows, IList<string> columnNames)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Enumerates every cell of Range, with each value read through the overrides.
        /// </summary>
        IEnumerable<Variant> IMatrix<Variant>.Items => Range.Cells.Select(GetItemImp);

        Variant IMatrix<Variant>.GetItem(MatrixPos position)
        {
            return GetItemImp(position);
        }

        Variant IMatrix<Variant>.GetOrCreateItem(MatrixPos position, out bool created)
        {
            return GetOrCreateItemImp(position, out created);
        }

        IEnumerable<IItemWithMatrixPos<Variant>>
            IMatrix<Variant>.ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return Range.Cells.Select(pos => ItemWithMatrixPos.Create(pos, GetItemImp(pos)));
        }

        IEnumerable<IItemWithMatrixPos<Variant>> IMatrix<Variant>.ItemsInRangeWithPosition(MatrixRange subRange,
            MissingItemHandling missingItemHandling)
        {
            return subRange.Cells.Select(pos => ItemWithMatrixPos.Create(pos, GetItemImp(pos)));
        }

        IEnumerable<Variant> IMatrix<Variant>.ItemsInRange(MatrixRange subRange)
        {
            return subRange.Cells.Select(GetItemImp);
        }

        internal bool HasBeenUpdated { get; set; } = false;

        /// <summary>
        /// Returns false when the new array is judged equal to the current one; in that case only
        /// the cache is reset. Otherwise it installs the array and returns true. The comparison
        /// runs only when the global switch is on, alwaysUpdate is false, HasBeenUpdated is set,
        /// the size matches the original size, the new array does not use array refs and
        /// ignoreInputOptimizations is false.
        /// </summary>
        public bool ReplaceInner(IValueArray newInner, bool alwaysUpdate = true, bool ignoreInputOptimizations = false)
        {
            var checkInputEquality = _checkArrayEquality && !alwaysUpdate && HasBeenUpdated &&
                                     _originalNumRows == newInner.NumRows && _originalNumCols == newInner.NumCols;
            if (checkInputEquality)
            {
                checkInputEquality = !newInner.UsesArrayRefs;
            }
            if (checkInputEquality && !ignoreInputOptimizations)
            {
                var innerToCompare = Inner;
                // When the current inner array is a cache wrapper and the new one is not, the
                // comparison uses the wrapper's CacheInfo, cast to IValueArray, instead of the
                // wrapper itself.
                if (Inner is CachedValueArray && !(newInner is CachedValueArray))
                {
                    innerToCompare = Inner.CacheInfo as IValueArray;
                }

                if (newInner.ArrayEquals(innerToCompare))
                {
                    // ResetCache also increments _version, so readers see a change even though the
                    // inner array stays the same.
                    ResetCache();
                    return false;
                }
            }

            // _rowAssociations is non-null only while Guid overrides exist; in that case the copy
            // is rebuilt from the new array's associations.
            if (_rowAssociations != null)
            {
                HandleNewRowAssociations(newInner.RowAssociations, newInner.NumCols);
            }
            // The test here is IsDerivedArray, whereas the constructor uses UsesLazyEvaluation to
            // decide when to wrap. Existing overrides stay in place and attach to whichever rows
            // now carry the same ids.
            _inner = newInner.IsDerivedArray() ? CachedValueArray.Create(newInner) : newInner;
            _originalNumCols = Inner.NumCols;
            _originalNumRows = Inner.NumRows;
            return true;
        }

        public Variant GetEnteredValue(MatrixPos pos)
        {
            Variant overrideValue;
            if (TryGetOverride(pos, out overrideValue))
            {
                return overrideValue;
            }

            return _inner.ResolveEnteredValue(pos);
        }

        /// <summary>
        /// Overrides are ignored here; only the inner array's calculated value is returned.
        /// </summary>
        public Variant GetCalculatedValue(MatrixPos pos)
        {
            return _inner.ResolveCalculatedValue(pos);
        }

        public virtual void SetCalculatedValue(MatrixPos pos, Variant value)
        {
            // The hook runs before the inner array receives the value.
            NotifyChanged(pos);
            _inner.SetItem(pos, value);
        }

        public Variant GetValue(MatrixPos pos)
        {
            Variant overrideValue;
            if (TryGetOverride(pos, out overrideValue))
            {
                return overrideValue;
            }

            return _inner.ResolveEffectiveValue(pos);
        }

        /// <summary>
        /// A cell that already has an override is updated in place, and an Unset value removes the
        /// override. A cell without one first offers the value to the inner array and falls back to
        /// an override if the array refuses. Clearing also increments _version inside
        /// ClearOverride, so that path raises the version by 2.
        /// </summary>
        public void SetEnteredValue(MatrixPos pos, Variant value)
        {
            if (IsOverridden(pos))
            {
                if (value.IsUnset)
                {
                    ClearOverride(pos);
                }
                else
                {
                    SetOverride(pos, value);
                }
            }
            else
            {
                if (!_inner.TryEnterValue(pos, value))
                {
                    SetOverride(pos, value);
                }
                else
                {
                    // Only the path where the inner array accepts the value notifies here, because
                    // SetOverride already calls NotifyChanged.
                    NotifyChanged(pos);
                }
            }

            OnEnteredValueChanged(pos);
            _version++;
        }

        /// <summary>
        /// This read can change state: a position-keyed hit whose row now has a non-empty Guid id
        /// moves into the Guid table, which may create _overrides and _rowAssociations. The method
        /// returns true whether or not the entry moved.
        /// </summary>
        private bool TryGetOverride(MatrixPos pos, out Variant overrideValue)
        {
            if (_slipperyOverrides != null && _slipperyOverrides.TryGetValue(pos, out overrideValue))
            {
                var rowId = GetRowId(pos.Row);
                var guidAttempt = rowId.TryAsGuid;
                if (guidAttempt.IsSuccess && guidAttempt.Value != Guid.Empty)
                {
                    GetRowOverrides(pos.Row, true)[pos.Column] = overrideValue;
                    _slipperyOverrides.Remove(pos);
                    if (_slipperyOverrides.Count == 0)
                    {
                        _slipperyOverrides = null;
                    }
                }
                return true;
            }

            var rowOverrides = GetRowOverrides(pos.Row);
            if (rowOverrides == null)
            {
                overrideValue = null;
                return false;
            }

            return rowOverrides.TryGetValue(pos.Column, out overrideValue);
        }

        /// <summary>
        /// A row id that is not a Guid, or is Guid.Empty, sends the value to the position table.
        /// Any other id sends it to the per-row Guid table.
        /// </summary>
        private void SetOverride(MatrixPos pos, Variant value)
        {
            var rowId = GetRowId(pos.Row);
            var guidAttempt = rowId.TryAsGuid;
            if (!guidAttempt.IsSuccess || guidAttempt.Value == Guid.Empty)
            {
                if (_slipperyOverrides == null)
                {
                    _slipperyOverrides = new Dictionary<MatrixPos, Variant>();
                }
                _slipperyOverrides[pos] = value;
            }
            else
            {
                GetRowOverrides(pos.Row, true)[pos.Column] = value;
            }
            OnOverrideChanged(pos);
            NotifyChanged(pos);
        }

        public Variant GetRowId(int row)
        {
            return Inner.GetRowId(row);
        }

        /// <summary>
        /// With createIfNotFound false, the method returns null when there are no overrides at all
        /// or none for this row. Creating the outer table also takes the row-association snapshot.
        /// </summary>
        private Dictionary<int, Variant> GetRowOverrides(int row, bool createIfNotFound = false)
        {
            if (_overrides == null)
            {
                if (!createIfNotFound)
                {
                    return null;
                }

                _overrides = new Dictionary<Guid, Dictionary<int, Variant>>();
                _rowAssociations = new RowAssociations();
                _rowAssociations.InitializeFrom(_inner.RowAssociations);
            }

            var rowGuidVariant = GetRowId(row);

            Dictionary<int, Variant> rowOverrides = null;
            if (!_overrides.TryGetValue(rowGuidVariant.AsGuid, out rowOverrides) && createIfNotFound)
            {
                rowOverrides = new Dictionary<int, Variant>();
                _overrides.Add(rowGuidVariant.AsGuid, rowOverrides);
            }

            return rowOverrides;
        }

        private bool IsOverridden(MatrixPos pos)
        {
            if (_slipperyOverrides != null && _slipperyOverrides.ContainsKey(pos))
            {
                return true;
            }

            var rowOverrides = GetRowOverrides(pos.Row);
            if (rowOverrides == null)
            {
                return false;
            }

            return rowOverrides.ContainsKey(pos.Column);
        }

        /// <summary>
        /// Removes the entry from both tables. An empty row dictionary is dropped, and when no rows
        /// remain both _overrides and _rowAssociations return to null, so RowAssociations falls
        /// back to the inner array.
        /// </summary>
        private void ClearOverride(MatrixPos pos)
        {
            if (_slipperyOverrides != null && _slipperyOverrides.ContainsKey(pos))
            {
                _slipperyOverrides.Remove(pos);
                OnOverrideChanged(pos);
                NotifyChanged(pos);
                if (_slipperyOverrides.Count == 0)
                {
                    _slipperyOverrides = null;
                }
            }
            var rowOverrides = GetRowOverrides(pos.Row);
            if (rowOverrides != null)
            {
                rowOverrides.Remove(pos.Column);
                OnOverrideChanged(pos);
                NotifyChanged(pos);

                if (rowOverrides.Count == 0)
                {
                    var rowId = GetRowId(pos.Row);
                    _overrides.Remove(rowId.AsGuid);
                    if (_overrides.Count == 0)
                    {
                        _overrides = null;
                        _rowAssociations = null;
                    }
                }
            }

            _version++;
        }

        private Variant GetItemImp(MatrixPos position)
        {
            Variant overrideValue;
            if (TryGetOverride(position, out overrideValue))
            {
                return overrideValue;
            }

            return _inner.GetItem(position);
        }

        private Variant GetOrCreateItemImp(MatrixPos position, out bool created)
        {
            Variant overrideValue;
            if (TryGetOverride(position, out overrideValue))
            {
                created = false;
                return overrideValue;
            }

            return _inner.GetOrCreateItem(position, out created);
        }

        private void HandleNewRowAssociations(IRowAssociations newAssociations, int numColumns)
        {
            var newValues = new RowAssociations();
            newValues.InitializeFrom(newAssociations);
            _rowAssociations = newValues;
        }

        /// <summary>
        /// The three hooks are empty here, and subclasses override them to react to changes.
        /// </summary>
        public virtual void NotifyChanged(MatrixPos pos)
        {
        }

        public virtual void OnOverrideChanged(MatrixPos pos)
        {
        }

        public virtual void OnEnteredValueChanged(MatrixPos pos)
        {
        }

        public string Name
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public IList<string> ColumnNames => _inner.ColumnNames;

        public int FindColumn(string name)
        {
            return _inner.FindColumn(name);
        }

        public bool IsPrimaryDataArray => _inner.IsPrimaryDataArray;

        public bool IsCellDataArray => true;

        public int AutoNumberColumn => _inner.AutoNumberColumn;

        public bool HasAutoNumberColumn => _inner.HasAutoNumberColumn;


        public void SetColumnName(int column, string name)
        {
            _version++;
            _inner.SetColumnName(column, name);
            // A column rename is reported as the position (Int32.MinValue, column).
            NotifyChanged(MatrixPos.Create(Int32.MinValue, column));
        }

        public void InsertRows(int row, int count)
        {
            _version++;
            _inner.InsertRows(row, count);
            // Row and column insertions and deletions are all reported as MatrixPos.AnyCell.
            NotifyChanged(MatrixPos.AnyCell);
        }

        public void DeleteRows(int row, int count)
        {
            _version++;
            _inner.DeleteRows(row, count);
            NotifyChanged(MatrixPos.AnyCell);
        }

        public void InsertColumns(int column, int count)
        {
            _version++;
            _inner.InsertColumns(column, count);
            NotifyChanged(MatrixPos.AnyCell);
        }

        public virtual void DeleteColumns(int column, int count)
        {
            _version++;
            _inner.DeleteColumns(column, count);
            NotifyChanged(MatrixPos.AnyCell);
        }

        /// <summary>
        /// Always true, because values are produced through overrides and element views on each
        /// access.
        /// </summary>
        public bool UsesLazyEvaluation => true;

        public virtual IUniformId ContainerUniformId => null;

        public IRowAssociations RowAssociations
        {
            get
            {
                var associations = _rowAssociations;
                return associations ?? _inner.RowAssociations;
            }
        }

        public bool HasOverrides
        {
            get
            {
                // True when either the Guid table or the position table has at least one entry.
                return !(_overrides == null || _overrides.IsNullOrEmpty()) ||
                       !(_slipperyOverrides == null || _slipperyOverrides.IsNullOrEmpty());
            }
        }

        public IValueArray ValueArray => this;

        public MatrixRange Range => _inner.Range;

        public int NumRows => _inner.NumRows;

        public int NumCols => _inner.NumCols;

        /// <summary>
        /// Nothing is stored per cell. Each call builds a new view that reads and writes through
        /// this array, and created is always false.
        /// </summary>
        public ICellData GetItem(MatrixPos position)
        {
            return new CellDataArrayElement(this, position);
        }

        public ICellData GetOrCreateItem(MatrixPos position, out bool created)
        {
            created = false;
            return new CellDataArrayElement(this, position);
        }

        public IEnumerable<ICellData> Items => Range.Cells.Select(pos => new CellDataArrayElement(this, pos));

        public IEnumerable<ICellData> ItemsInRange(MatrixRange subRange)
        {
            return subRange.Cells.Select(pos => new CellDataArrayElement(this, pos));
        }


        public IEnumerable<IItemWithMatrixPos<ICellData>> ItemsWithPosition(
            MissingItemHandling missingItemHandling)
        {
            // CellDataArrayElement also implements IItemWithMatrixPos, so the view itself serves
            // as the item paired with its position.
            return Range.Cells.Select(pos =>new CellDataArrayElement(this, pos));
        }

        public IEnumerable<IItemWithMatrixPos<ICellData>> ItemsInRangeWithPosition(MatrixRange subRange,
            MissingItemHandling missingItemHandling)
        {
            return subRange.Cells.Select(pos => new CellDataArrayElement(this, pos));
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void ClearRange(MatrixRange range)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Increments _version even when the inner array has no cache to reset.
        /// </summary>
        public void ResetCache()
        {
            _version++;
            (_inner as IHasCache)?.ResetCache();
        }

        public object CacheInfo => _inner;
    }
}
