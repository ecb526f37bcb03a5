/*
 * Implements CONCAT for any number of arguments by folding each text into a tuple of a persistent
 * stack and a held-back latest string. Repeat sends every argument back to this visitor, and cell
 * ranges are walked cell by cell through the same visitor. PerformConcat then passes the stack, in
 * first-in order, and the held-back string to JoinWithDelimiter.
 */
using Sollavo.Core;
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Functions
{
	//Parer CONCAT((Text 1 As Text To Join), ...)
	//(any number of arguments)
	[FunctionMetadata(357)]
	public class RuntimeFunctionConcat : CurryText<Tuple<PersistentStack<string>, string>>, IRuntimeFunction
	{
        public RuntimeFunctionConcat()
		 : base(HandleNextString, PerformConcat, CurryVisitor<Tuple<PersistentStack<string>, string>>.Repeat)
        {
        }

        public override CurryState<Tuple<PersistentStack<string>, string>> StartState()
        {
            CurryState<Tuple<PersistentStack<string>, string>> state;
            // Item2 starts as null, so the first HandleNextString call has nothing to push.
            state.State = new Tuple<PersistentStack<string>, string>(PersistentStack<string>.Empty, null);
            state.NextVisitor = this;
            return state;
        }

        private static Variant PerformConcat(IRuntimeFunctionContext context, Tuple<PersistentStack<string>, string> arg)
        {
 			var list = arg.Item1.ToFifoArray();
 			return RuntimeValueProxy.Proxy.CreateValue(list.JoinWithDelimiter(string.Empty, arg.Item2, string.Empty, true));
        }

        private static Tuple<PersistentStack<string>, string> HandleNextString(IRuntimeFunctionContext context, Tuple<PersistentStack<string>, string> state, string arg2)
        {
            var list = state.Item1;
            // Only the previously held string moves onto the stack, and only when it is non-empty,
            // so "a", "", "b" steps through ([], "a"), (["a"], "") and (["a"], "b").
            if (state.Item2 != null && !string.IsNullOrEmpty(state.Item2))
            {
                list = list.Push(state.Item2);
            }

            return new Tuple<PersistentStack<string>, string>(list, arg2);
        }

		protected override CurryState<Tuple<PersistentStack<string>, string>> VisitCellRange(IRuntimeFunctionContext context, Tuple<PersistentStack<string>, string> state, ISheet sheet, MatrixRange range)
		{
			CurryState<Tuple<PersistentStack<string>, string>> retVal;
			retVal.State = state;
			retVal.NextVisitor = this;
			ICurryingVisitor<Tuple<PersistentStack<string>, string>> currVisitor = this;
			// State is threaded through every cell, and a cell visit that returns no next visitor
			// keeps the current one. An empty range returns the incoming state with this as the
			// next visitor.
			foreach (var cell in sheet.SpreadsheetCells.ItemsInRange(range))
			{
				retVal = cell.Value.Accept(context, retVal.State, currVisitor);
				currVisitor = retVal.NextVisitor ?? currVisitor;
			}
			return retVal;
		}
	}
}
