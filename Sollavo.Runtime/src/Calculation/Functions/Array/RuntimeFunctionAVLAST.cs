/*
 * Returns a row-selecting view over the last rows of an array: the final row when only the array
 * is given, or the last n rows when a count is passed. An empty array or a count of 0 yields an
 * empty selection. A count larger than the array returns every row.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using System.Linq;
using System;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    #region RuntimeFunctionAvlast.cs

    #region AVLAST

    [FunctionMetadata(416)]
    public class RuntimeFunctionAvlast : IRuntimeFunction
    {
		#region Documentazione

		/*
		AVLAST(data_array[;number])
		gives only the last number rows of an array. If number is omitted, only the last row is returned.
		*/

		#endregion


		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVLAST");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }


        // AVLAST({Id_prodotto_quantita_periodframe;data_inizio}[;1)
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // The count is read before popping because the later checks need to know how many
            // arguments were passed.
            int numArguments = arguments.NumArguments;
            // array: {8;300,'2021-12-02'}
            var resultArray = ResolveArrayVisitor.Resolve(context, arguments.PopArg());
            //   numberOfRows: 1
            var numberOfRows = numArguments >= 2 ? (int)(ResolveDoubleVisitor.Resolve(context, arguments.PopArg()) ?? -1) : -1;

            // A count that is missing or fails to resolve becomes -1 and is rejected. Fractional
            // counts are truncated toward zero first, so 2.9 selects 2 rows and -0.5 becomes 0,
            // giving an empty result.
            if ((resultArray == null) || ((numArguments == 2) && (numberOfRows < 0)) || (numArguments > 2))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // *!* Se l'array è vuoto, restituisce un array vuoto orizzontale {}
            if (resultArray.NumRows == 0)
            {
                return RuntimeValueProxy.Proxy.CreateValue(new ArrayViewSelectRows(resultArray, Enumerable.Empty<int>(), false));
            }

            // Solo l'array 'array'
            if (numArguments == 1)
            {
				// Selezionata l'ultima riga
                return RuntimeValueProxy.Proxy.CreateValue(new ArrayViewSelectRows(resultArray, new[] { resultArray.NumRows }, false));
            }

            // Se il numero di righe richieste è 0, restituisce '{}'
            if (numberOfRows == 0)
            {
                return RuntimeValueProxy.Proxy.CreateValue(new ArrayViewSelectRows(resultArray, Enumerable.Empty<int>(), false));
            }

            // start is the first 1-based row kept and limit is the number of rows kept; clamping
            // start at 1 caps the selection at the whole array. Example: 5 rows with n=2 gives
            // start 4 and limit 2, so rows 4..5; n=10 gives start 1 and limit 5.
            var start = Math.Max(resultArray.NumRows - numberOfRows + 1, 1);
            var limit = Math.Max(resultArray.NumRows - start + 1, 1);

            return RuntimeValueProxy.Proxy.CreateValue(new ArrayViewSelectRows(resultArray, Enumerable.Range(start, limit), false));
        }
    }

    #endregion

    #endregion
}
