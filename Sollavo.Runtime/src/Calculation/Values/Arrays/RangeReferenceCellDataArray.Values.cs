using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    /// <summary>
    /// The value side of the range-backed cell array: its values are those of a RangeReferenceArray
    /// over the same range (with the same header row), and entered values go to the cells.
    /// </summary>
    public partial class RangeReferenceCellDataArray
    {
        private IValueArray _valueArray;

        public IValueArray ValueArray
        {
            get
            {
                if (_valueArray == null)
                {
                    MatrixRange range = _values.Range;
                    if (_firstRowHasNames)
                    {
                        range = MatrixRange.Create(range.Cell1.Above, range.NumCols, range.NumRows + 1);
                    }
                    _valueArray = new RangeReferenceArray(_sheet, range, _uniqueName, _firstRowHasNames);
                }
                return _valueArray;
            }
        }

        public IValueArray Inner => ValueArray;

        public IRowAssociations RowAssociations => ValueArray.RowAssociations;

        public bool HasOverrides => _values.Items.Any(cell => cell != null && cell.IsOverridden());

        public IValueArrayIndirectReference IndirectReference { get; set; }

        public void SetEnteredValue(MatrixPos pos, Variant value)
        {
            ICellData cell = GetItem(pos);
            if (cell != null)
            {
                cell.Value = value;
            }
        }
    }
}
