using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    //RuntimeFunctionAvgroup.cs
    #region AVGROUP

    [FunctionMetadata(474)]
    public class RuntimeFunctionAvgroup : IRuntimeFunction
    {
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVGROUP");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }


        // AVGROUP(quantità_e_data_aperti;1;2)
        //quantità_e_data_aperti: {300,6000; '2021-02-04'}|{300,6000; '2021-02-04'}|{300,6000; '2021-02-04'}|{300,6000; '2021-02-04'}
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // The first argument is the data; every further argument names one sort column.
            var numSortColumns = arguments.NumArguments - 1;
            // Sized at least 1 so that with no sort columns the default column 1 still has a slot.
            var sortColumns = new int[Math.Max(numSortColumns, 1)];

            var data = ResolveArrayVisitor.Resolve(context, arguments.Arg0);
            if (data == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            for (int i = 0; i < numSortColumns; i++)
            {
				// (col1)
                var columnNum = ResolveColumnVisitor.Resolve(context, data, arguments.Arg(i + 1));
                // An unresolved column returns Empty rather than an error value.
                if (columnNum == 0)
                {
                    return RuntimeValueProxy.Empty;
                }

                sortColumns[i] = columnNum;
            }

            // With only the data argument, grouping falls back to the first column.
            if (numSortColumns == 0)
            {
                sortColumns[0] = 1;
            }

			// *sortColumns -> un elemento di sortColumns per ogni Colonna di ordinamento
			// Esegue ordinamento e restituisce un array di numeri di riga ordinati
			var orderedRows = data.GenerateRowGroups(sortColumns, context, SortAndGroupValueComparison.Visitor);
			// Crea oggetti RuntimeValueProxy dell'array di numeri di riga ordinati
			var orderedVariants = orderedRows.Select(RuntimeValueProxy.Create).ToArray();

			// Crea array di un'unica colonna contenente l'array ordinati con una riga per elemento
			// (non si fa direttamente perchè verrebbe interpretata come array 1D orizzontale)
			var newArray = new CalcValueArray(orderedVariants, true);
			// Trasferisce alla nuova array le associazioni dell'array originale
            //The new array data is linked to the original but sorted according to the values of specified sort columns
            newArray.SetRowAssociationSource(data.RowAssociations);

			// Incapsula l'array nel runtime Proxy e restituisce al foglio di calcolo
            return RuntimeValueProxy.Proxy.CreateValue(newArray);
        }



	}
    #endregion
}
