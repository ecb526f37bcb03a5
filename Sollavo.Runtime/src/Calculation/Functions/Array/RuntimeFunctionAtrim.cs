/*
 * Trims the strings inside an array argument, with an optional second boolean choosing between
 * ExcelStringHelpers.ExcelTrim and .NET string.Trim. The state is a tuple of the array and the
 * flag. StartState seeds it with a null array and true, the first argument fills in the array, and
 * Arg2Visitor then reads the boolean. ReturnResult builds a new array of the same size, trims the
 * string cells and copies every other cell to the same position.
 */
namespace Sollavo.Runtime.Calculation.Functions.Array
{
    using System;

    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.FunctionSupport;
    using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Calculation.Values.Arrays;

    // =ATRIM(x, bUseExcelTrim)
    // Like Apply TRIM, but uses Excel trim for strings unless bUseExcelTrim is false.
    [FunctionMetadata(505)]
    public class RuntimeFunctionAtrim : CurryArray<Tuple<IValueArray, bool>>, IRuntimeFunction
    {
        public RuntimeFunctionAtrim() : base(
            CurryArgument.Assign1Of2,
            CurryResult.InvalidValue,
            Arg2Visitor)
        {
        }

        public override CurryState<Tuple<IValueArray, bool>> StartState()
        {
            // The flag starts as true, so without a second argument the Excel-style trim is used.
            return CurryState.Create(Tuple.Create((IValueArray)null, true), this);
        }

        public override CurryState<Tuple<IValueArray, bool>> VisitSpecial(IRuntimeFunctionContext context, Tuple<IValueArray, bool> state, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.Empty:
                case VariantTypeCode.Padding:
                    // An empty or padding first argument leaves the array null and moves straight
                    // on to the second-argument visitor.
                    return CurryState.Create(state, Arg2Visitor);
            }

            return base.VisitSpecial(context, state, specialType);
        }

        private static Variant ReturnResult(IRuntimeFunctionContext context, Tuple<IValueArray, bool> state)
        {
            var rtp = RuntimeValueProxy.Proxy;
            var arr = state.Item1;
            var useExcelTrim = state.Item2;
            if (arr == null)
            {
                // A null array, as left by an empty first argument, yields the number 0 rather
                // than an error.
                return rtp.CreateValue(0);
            }

            var newArr = new CalcValueArray(arr.NumRows, arr.NumCols);
            foreach (var item in arr.ItemsWithPosition())
            {
                if (item.Item.IsString)
                {
                    var str = RuntimeValueProxy.TryGetString(item.Item).Value;
                    // With the flag false, string.Trim strips only leading and trailing white
                    // space.
                    var trimmedStr = useExcelTrim ? ExcelStringHelpers.ExcelTrim(str) : str.Trim();
                    newArr.SetItem(item.Position, rtp.CreateValue(trimmedStr));
                }
                else
                {
                    // Non-string cells are copied unchanged.
                    newArr.SetItem(item.Position, item.Item);
                }
            }

            return rtp.CreateValue(newArr);
        }

        /// <summary>
        /// Handles the second argument as a boolean, and both callbacks given here lead to
        /// ReturnResult.
        /// </summary>
        private static readonly ICurryingVisitor<Tuple<IValueArray, bool>> Arg2Visitor = new CurryBool<Tuple<IValueArray, bool>>(
            CurryArgument.Assign2Of2,
            ReturnResult,
            CurryVisitor<Tuple<IValueArray, bool>>.CalculatedReturn(ReturnResult));
    }
}
