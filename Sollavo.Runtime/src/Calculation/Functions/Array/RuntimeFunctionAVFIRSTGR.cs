/*
 * Maps each group number to the position where it first appears in a vertical integer list, then
 * builds a row-selecting view over the remaining data columns using those positions. The second
 * argument is an array used only for its row count, which fixes how many groups exist. The columns
 * after it are merged into one array before rows are picked.
 */
using Sollavo.Core.Values;
using Sollavo.Core.Collections;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    //RuntimeFunctionAvfirstgr.cs



    [FunctionMetadata(527)]
    public class RuntimeFunctionAvfirstgr :IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// At least the group list and the group-count array are required, and the count is
			// checked before any argument is popped.
			if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
			{
				context.RecordErrorEvent("wrong number of arguments to function AVFIRSTGR");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}


        // AVFIRSTGR(class;values)
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var rowArrayAndColumn1 = ResolveIntegerList.Resolve1DVerticalArray(context, arguments.PopArg());
            if (rowArrayAndColumn1 == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var dataArray = ResolveArrayVisitor.Resolve(context, arguments.PopArg());
			if (dataArray == null)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			var numRowsOfDataArray = dataArray.NumRows;
			var matchedRows = ResolveArraysWithColumnsVisitor.Resolve(context, arguments, true).Flatten();
			if (matchedRows == null)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			var numMatchArrays = matchedRows.Count;

			// Figure out what the index of the first occurrence of each group is
			var firstIndices = new int[numRowsOfDataArray];
			// Positions are stored 1-based so that 0 can mean a group not seen yet, and group
			// numbers outside 1..row count are ignored. Example: the list {2;1;2;3} with a 3-row
			// array gives firstIndices {2;1;4}.
			for (int rowNum = 0; rowNum < rowArrayAndColumn1.Count; rowNum++)
			{
				var rowArrayIndex = rowArrayAndColumn1[rowNum];

				if ((rowArrayIndex > 0) && (rowArrayIndex <= numRowsOfDataArray))
				{
					if (firstIndices[rowArrayIndex - 1] == 0)
					{
						// The current row is the first occurrence of a group
						firstIndices[rowArrayIndex - 1] = rowNum + 1;
					}
				}
			}

			var newArray = new ArrayViewSelectRows(matchedRows.AsSingleArray(), firstIndices, true);

			return RuntimeValueProxy.Proxy.CreateValue(newArray);
		}
    }
}
