/*
 * Extends DataArray with a lazily created table of per-cell overrides layered over the underlying
 * data. Entered values go into the override table, while calculated values are read from and
 * written to the underlying data directly. The general read paths, including GetValue, GetItem,
 * GetOrCreateItem and the item enumerations, check the override table first and fall back to the
 * underlying data. This means an entered value hides the calculated one at the same position.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    /// <summary>
    /// DataArray + overrides
    /// </summary>
    /// <remarks>
    /// Overrides are necessary because:
    /// 
    /// * Current versions of Appraiser can override an output
    /// * Appraiser formulas can override black box calcs, leaving input in place in output.
    /// </remarks>
    internal class SavedCalcArray : DataArray
    {
        /// <summary>
        /// Stays null until the first SetEnteredValue, so arrays without overrides carry no
        /// dictionary. Every reader checks for null first.
        /// </summary>
        private Dictionary<MatrixPos, Variant> _overrides;

        public SavedCalcArray( int numRows, int numCols, string name, bool isPrimaryDataArray )
            : base( numRows, numCols, name, isPrimaryDataArray )
        {
        }

        public SavedCalcArray( int numRows, int numCols, string name )
            : base( numRows, numCols, name, true )
        {
        }


        public SavedCalcArray( IMatrix<Variant> range )
            : base( range )
        {
        }

        public SavedCalcArray( IList<Variant> data, bool isColumn )
            : base( data, isColumn )
        {
        }

        public SavedCalcArray( int numRows, int numCols, IList<Variant> data, string name )
            : base( numRows, numCols, data, name )
        {
        }

        public override bool HasOverrides
        {
            get
            {
                return _overrides != null && _overrides.Count > 0;
            }
        }

        private bool TryGetOverride( MatrixPos pos, out Variant overrideValue )
        {
            if (_overrides == null)
            {
                overrideValue = null;
                return false;
            }

            return _overrides.TryGetValue(pos, out overrideValue);
        }

        private void SetOverride(MatrixPos pos, Variant value)
        {
            if (_overrides == null)
            {
                _overrides = new Dictionary<MatrixPos, Variant>();
            }

            _overrides[pos] = value;
        }

        /// <summary>
        /// Returns only the override. A position that holds just a calculated value reads as
        /// Variant.Unset here.
        /// </summary>
        public override Variant GetEnteredValue( MatrixPos pos )
        {
            Variant overrideValue;
            if ( TryGetOverride( pos, out overrideValue ) )
            {
                return overrideValue;
            }

            return Variant.Unset;
        }

        /// <summary>
        /// Calls base.GetItem directly because this class's own GetItem would return the override
        /// instead.
        /// </summary>
        public override Variant GetCalculatedValue( MatrixPos pos )
        {
            // skip override, if we have one
            return base.GetItem( pos );
        }

        /// <summary>
        /// Writes the underlying data. Any override at the same position stays and keeps hiding the
        /// new value from GetValue and GetItem.
        /// </summary>
        public override void SetCalculatedValue( MatrixPos pos, Variant value )
        {
            SetItem( pos, value );
        }

        public override Variant GetValue( MatrixPos pos )
        {
            return GetItemImp( pos );
        }

        /// <summary>
        /// Adds or replaces the override at this position and creates the table on first use, after
        /// which HasOverrides reports true.
        /// </summary>
        public override void SetEnteredValue( MatrixPos pos, Variant value )
        {
            SetOverride( pos, value );
        }


        private Variant GetItemImp(MatrixPos position)
        {
            Variant item;
            if ( _overrides != null && _overrides.TryGetValue( position, out item ) )
            {
                return item;
            }

            return base.GetItem( position );
        }

        /// <summary>
        /// An override counts as an existing item, so created is false and the base array is not
        /// asked to create one.
        /// </summary>
        private Variant GetOrCreateItemImp(MatrixPos position, out bool created)
        {
            Variant item;
            if (_overrides != null && _overrides.TryGetValue(position, out item))
            {
                created = false;
                return item;
            }

            return base.GetOrCreateItem(position, out created );
        }

        /// <summary>
        /// Enumerates every cell position of Range and reads each one through the override-first
        /// lookup.
        /// </summary>
        public override IEnumerable<Variant> Items
        {
            get
            {
                return Range.Cells.Select(GetItemImp);
            }
        }

        public override Variant GetItem(MatrixPos position)
        {
            return GetItemImp(position);
        }

        public override Variant GetOrCreateItem(MatrixPos position, out bool created)
        {
            return GetOrCreateItemImp( position, out created );
        }

        /// <summary>
        /// Yields an entry for each cell in Range with overrides applied. The sub-range variants
        /// below use the same lookup.
        /// </summary>
        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition( MissingItemHandling missingItemHandling )
        {
            return Range.Cells.Select(pos => ItemWithMatrixPos.Create(pos, GetItemImp(pos)));
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition( MatrixRange subRange, MissingItemHandling missingItemHandling )
        {
            foreach ( var pos in subRange.Cells )
            {
                yield return ItemWithMatrixPos.Create(pos, GetItemImp(pos));
            }
        }

        public override IEnumerable<Variant> ItemsInRange( MatrixRange subRange )
        {
            foreach (var pos in subRange.Cells)
            {
                yield return GetItemImp(pos);
            }
        }
    }
}
