/*
 * Replaces values in one column, or in every column, of an inner array, based on a criterion
 * evaluated on each inner value. A cell that passes takes its value from the true array, or from
 * the true value when there is no true array. A cell that fails takes the false array or false
 * value only when the object was built with the false arguments. Otherwise the failing cell keeps
 * its inner value.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class ArrayReplaceWithCriteria : CachedDerivedArrayAdapter
    {
        private readonly IRuntimeFunctionContext _context;
        private readonly int _destinationColumn;
        private readonly IRuntimeValueVisitor<IRuntimeFunctionContext, bool> _criterion;
        private readonly IValueArray _trueArray;
        private readonly IValueArray _falseArray;
        private readonly Variant _trueValue;
        private readonly Variant _falseValue;
        /// <summary>
        /// Set only by the constructor that takes false arguments. With that constructor, a failing
        /// cell with no false array gets _falseValue even when it is null.
        /// </summary>
        private readonly bool _hasFalse;

        public ArrayReplaceWithCriteria(IValueArray inner, IRuntimeFunctionContext context, int destCol, IRuntimeValueVisitor<IRuntimeFunctionContext, bool> criterion, Variant trueValue, Variant falseValue, IValueArray trueArray, IValueArray falseArray) :
            base(inner)
        {
            _context = context;
            _destinationColumn = destCol;
            _criterion = criterion;
            _trueValue = trueValue;
            _falseValue = falseValue;
            _trueArray = trueArray;
            _falseArray = falseArray;
            _hasFalse = true;
        }

        public ArrayReplaceWithCriteria(IValueArray inner, IRuntimeFunctionContext context, int destCol, IRuntimeValueVisitor<IRuntimeFunctionContext, bool> criterion, Variant trueValue, IValueArray trueArray) : 
            base(inner)
        {
            _context = context;
            _destinationColumn = destCol;
            _criterion = criterion;
            _trueValue = trueValue;
            _falseValue = null;
            _trueArray = trueArray;
            _falseArray = null;
            _hasFalse = false;
        }

        protected override Variant CalculateDerivedValue(MatrixPos pos, Variant innerValue)
        {
            // A destination column of int.MaxValue applies the replacement to every column. Other
            // columns pass their inner value through untouched.
            if (_destinationColumn == pos.Column || _destinationColumn == int.MaxValue)
            {
                // With no criterion, the targeted cells become an invalid-value error.
                if (_criterion == null)
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                if (innerValue.Accept(_context, _criterion))
                {
                    if (_trueArray != null)
                    {
                        // Wraps the column into the replacement array's width and keeps the row.
                        // Example: column 5 with a 2-column array gives (4 % 2) + 1 = 1.
                        var index = (pos.Column - 1)%_trueArray.NumCols + 1;
                        return _trueArray.GetItem(pos.WithColumn(index));
                    }
                    return _trueValue;
                }
                else
                {
                    if (_hasFalse)
                    {
                        if (_falseArray != null)
                        {
                            // Same wrapping as for the true array, using the false array's width.
                            var index = (pos.Column - 1) % _falseArray.NumCols + 1;
                            return _falseArray.GetItem(pos.WithColumn(index));
                        }
                        return _falseValue;
                    }
                }
            }

            return innerValue;
        }
    }

}
