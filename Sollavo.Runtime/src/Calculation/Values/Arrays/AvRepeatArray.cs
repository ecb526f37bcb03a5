/*
 * Generates an array of a given size in which every row holds the same values. Column c takes
 * _values[c-1], and columns past the end of _values repeat the last value. All columns share one
 * name. When a source array is given, row ids and row associations come from it; otherwise they
 * come from the base class.
 */
using System;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class AvRepeatArray : ProceduralArrayBase
    {
        private readonly IValueArray _source;
        private readonly Variant[] _values;
        private readonly string _colName;

        public AvRepeatArray(IValueArray source, int numRows, int numCols, Variant[] values, string colName = "") : base(numRows, numCols)
        {
            _source = source;
            _values = values;
            _colName = colName;
        }

        protected override string GenerateColumnName(int colNum)
        {
            // Every column gets the same name, which is empty by default.
            return _colName;
        }

        protected override Variant GenerateValue(MatrixPos pos)
        {
            int index = pos.Column - 1;
            // For example, with three values, column 5 gives index 4, clamped to 2, the last
            // value.
            index = Math.Min(index, _values.Length - 1);
            return _values[index];
        }

        public override IRowAssociations RowAssociations
        {
            get
            {
                if (_source == null) return base.RowAssociations;
                return _source.RowAssociations;
            }
        }

        public override Variant GetRowId(int row)
        {
            if (_source == null) { return base.GetRowId(row); }
            return _source.GetRowId(row);
        }

        public override bool ArrayEquals(IValueArray other)
        {
            if (ReferenceEquals(this, other)) return true;
            var avRepeatArray = other as AvRepeatArray;
            if (avRepeatArray == null) return false;
            // Equal only when the column name, the value count and each value in order match, and
            // then the sources agree.
            if (_colName != avRepeatArray._colName) return false;
            if (_values.Length != avRepeatArray._values.Length) return false;

            for (int i = 0; i < _values.Length; i++)
            {
                Variant variant = _values[i];
                Variant arrayVariant = avRepeatArray._values[i];
                if(!variant.Equals(arrayVariant))
                    return false;
            }

            // When both sources are null, the base comparison decides. When only this one is null,
            // the result is false. Otherwise the sources decide.
            IValueArray commonSource = _source ?? avRepeatArray._source;
            if (commonSource == null) return base.ArrayEquals(other);
            if (_source == null) return false;
            return _source.ArrayEquals(avRepeatArray._source);
        }

        public override bool UsesArrayRefs
        {
            // True when any stored value is an IValueArrayRef.
            get { return _values.OfType<IValueArrayRef>().Any(); }
        }
    }
}
