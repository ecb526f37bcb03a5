/*
 * Selects rows of an array by number. The first argument is stored as the array, and each later
 * integer argument is pushed onto a persistent stack of row numbers held in the curried state.
 * ArgNVisitor checks each row number against the stored array. GetResult reads the stack back in
 * push order and wraps the array in a row-selection view, so (a 5-row array, 4, 2) yields rows 4
 * then 2. An empty first argument gives a sticky empty result.
 */
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(425)]
    public class RuntimeFunctionArow : CurryArray<IValueArray, PersistentStack<int>>, IRuntimeFunction
    {
        public RuntimeFunctionArow()
            : base(CurryArgument.Assign1Of2<IValueArray, PersistentStack<int>>, CurryResult.InvalidValue<Tuple<IValueArray, PersistentStack<int>>>, new ArgNVisitor())
        {
        }

        public override CurryState<Tuple<IValueArray, PersistentStack<int>>> VisitSpecial(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<int>> state, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                // An empty argument becomes a sticky empty value; other special types fall back to
                // the base handling.
                case VariantTypeCode.Empty:
                    return CurryState.StickyEmptyValue(state);
            }

            return base.VisitSpecial(context, state, specialType);
        }

        private class ArgNVisitor : CurryingVisitorResolvedInt<Tuple<IValueArray, PersistentStack<int>>>
        {
            public override CurryState<Tuple<IValueArray, PersistentStack<int>>> Visit(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<int>> state, IValueArray value)
            {
                return CurryState.InvalidValue(state);
            }

            public override CurryState<Tuple<IValueArray, PersistentStack<int>>> Visit(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<int>> state, int rowNumber)
            {
                // && binds tighter than ||, so a row number below 1 is always rejected, but the
                // upper bound is checked only when an array is stored.
                if (rowNumber < 1 || state.Item1 != null && rowNumber > state.Item1.NumRows)
                    return CurryState.InvalidValue(state);

                // Returning Repeat with the extended stack lets further row numbers arrive.
                return CurryState.Repeat(new Tuple<IValueArray, PersistentStack<int>>(state.Item1, state.Item2.SafePush(rowNumber)));
            }

            public override Variant GetResult(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<int>> state)
            {
                // A null stack gives the invalid-value error rather than an empty selection.
                if (state.Item2 == null)
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;

                // FIFO order keeps rows in the order they were given, not the reverse push order;
                // duplicate row numbers are kept.
                int[] fifo = state.Item2.ToFifoArray();

                IValueArray dataArray = new ArrayViewSelectRows(state.Item1, fifo, false);
                return RuntimeValueProxy.Proxy.CreateValue(dataArray);
            }
        }
    }
}
