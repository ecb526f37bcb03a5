/*
 * Provides the concrete cell data array. The four constructors pass shape and data straight to
 * DataArrayBase, and the static Create methods build arrays from runtime values or variants. The
 * IndirectReference property lazily wraps the array in an IndirectArrayRef that points back at it.
 */
namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;

    /// <summary>
    /// A data array is a 2d-collection of items.
    /// </summary>
    public class DataArray : DataArrayBase, ICellDataArray
    {
        /// <summary>
        /// Stays null until the getter first runs, and the setter depends on that state.
        /// </summary>
        private IValueArrayIndirectReference _indirectReference;

        public DataArray(int numRows, int numCols, string name = "", bool isPrimaryDataArray = true)
            : base(numRows, numCols, name, isPrimaryDataArray)
        {
        }

        public DataArray(IMatrix<Variant> range)
            : base(range)
        {
        }

        public DataArray(IList<Variant> data, bool isColumn)
            : base(data, isColumn)
        {
        }

        public DataArray(int numRows, int numCols, IList<Variant> data, string name = "")
            : base(numRows, numCols, data, name)
        {
        }

        public IValueArrayIndirectReference IndirectReference
        {
            get => _indirectReference ??= new IndirectArrayRef { Array = this };
            // A reference can only be replaced after one exists, so read the property before
            // assigning to it; assigning on a fresh array throws NotSupportedException.
            set
            {
                if (_indirectReference == null)
                {
                    throw new NotSupportedException("Did we expect this?");
                }

                _indirectReference = value;
            }
        }

        public static DataArray Create(RuntimeValue[,] data)
        {
            // Assumes zero-based bounds: a 3 by 2 source has upper bounds 2 and 1, which gives 3
            // rows and 2 columns.
            var numRows = data.GetUpperBound(0) + 1;
            var numCols = data.GetUpperBound(1) + 1;
            var result = new DataArray(numRows, numCols);
            for (var row = 0; row < numRows; row++)
            {
                for (var col = 0; col < numCols; col++)
                {
                    // Array positions are 1-based, so source cell [0,0] lands at row 1, column 1.
                    result.SetItem(row + 1, col + 1, data[row, col].Variant);
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps only each value's Variant and lays the sequence out as a single column or a single
        /// row.
        /// </summary>
        public static ICellDataArray Create(IEnumerable<RuntimeValue> data, bool isColumn)
        {
            return new DataArray(data.Select(v => v.Variant).ToList(), isColumn);
        }

        public static ICellDataArray Create(IEnumerable<Variant> data, bool isColumn)
        {
            return new DataArray(data.ToList(), isColumn);
        }
    }
}
