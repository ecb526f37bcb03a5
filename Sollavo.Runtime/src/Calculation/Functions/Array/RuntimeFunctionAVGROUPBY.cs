/*
 * Gives each row of a data array the row number of the master-array row whose first-column text
 * equals the data row's group-column text. The result is a one-column vertical array with one
 * entry per data row. A case-insensitive dictionary built from the master array maps that text to
 * its row number and collects the matching data rows. Rows with no match get a separate fallback
 * number, and the result takes over the data array's row associations.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    #region RuntimeFunctionAvgroupby.cs

    #region AVGROUPBY

    [FunctionMetadata(489)]
    public class RuntimeFunctionAvgroupby : IRuntimeFunction
    {
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Two arrays are required; after them the group column and the flag for unmatched
            // numbering are optional.
            if (arguments.NumArguments < 2 || arguments.NumArguments > 4)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVGROUPBY");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }


        // AVGROUPBY(array_intero_con_allocazione_aree;array_stringa_per_freeze)
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // array_data: {1;1;3;4}|{2;2;6;8}.. -> '2021-02-04'
            var data = ResolveArrayVisitor.Resolve(context, arguments.PopArg());
            var masterArray = ResolveArrayVisitor.Resolve(context, arguments.PopArg());
            if (data == null || masterArray == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // ultima colonna positiva / matrice area: 4
            var groupCol = arguments.HasArgsRemaining ? ResolveColumnVisitor.Resolve(context, data, arguments.PopArg()) : 1;
            // Associazioni righe: 1
            var preserveRowAssociations = arguments.HasArgsRemaining ? ValueResolver.ResolveBool(context, arguments.PopArg()) : true;

            // A group column that resolves to 0, or a flag that is not a boolean, makes the whole
            // call invalid.
            if ((groupCol == 0) || !preserveRowAssociations.HasValue)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // Mappa: stringa della data -> numero di riga
            var masterArrayValues = new Dictionary<string, Tuple<int, List<int>>>(StringComparer.InvariantCultureIgnoreCase);
            var unmatchedItems = new List<int>();
            // Unmatched rows get the master row count plus one when the flag is true, or 0 when it
            // is false. The flag has no other effect, since row associations are copied in either
            // case.
            var noMatchGroupInt = RuntimeValueProxy.Create(preserveRowAssociations.Value
				? masterArray.NumRows + 1
				: 0);
            var unmatchedItemsBag = new Tuple<int, List<int>>(noMatchGroupInt.AsInt32, unmatchedItems);

            // Primo step: si calcola il numero di righe dei prodotti per ogni stringa di data negli array master
            for (var rowNum = 1; rowNum <= masterArray.NumRows; rowNum++)
            {
                // per righe da 1 a 11: "2021-11-21", "2021-12-23"
                var datoGroupColDaArrayMaster = masterArray.ResolveEffectiveValue(MatrixPos.Create(rowNum, 1)).AsString;
                // Keys compare case-insensitively. If two master rows share a key, the later row
                // replaces the earlier one, so data matching that key maps to the later row.
                masterArrayValues[datoGroupColDaArrayMaster] = Tuple.Create(rowNum, new List<int>());
            }

            // secondo step: cicla sulle righe di AreAllocations per ottenere il numero di riga dell'array master
            for (var rowNum = 1; rowNum <= data.NumRows; rowNum++)
            {
                // rowNum = 12, groupCol = 4. Per righe da 1 a 12: "2021-11-21", "2021-12-23"
                var dataGroupColumn = data.ResolveEffectiveValue(MatrixPos.Create(rowNum, groupCol)).AsString;
                Tuple<int, List<int>> masterGroupRowNum;
                // Each data row lands in exactly one list: the one for its key, or the unmatched
                // list. Example: master keys {"a";"b"} and data group values {"B";"c";"a"} give b:
                // [1], a: [3], unmatched: [2].
                if (masterArrayValues.TryGetValue(dataGroupColumn, out masterGroupRowNum))
                {
                    masterGroupRowNum.Item2.Add(rowNum);
                }
                else
                {
                    unmatchedItems.Add(rowNum);
                }
            }

            // Every slot is filled by one of the two passes below, because each data row was
            // placed in exactly one list. In the example above the result is {2;3;1} with the flag
            // true and {2;0;1} with it false.
            Variant[] groupByIndices = new Variant[data.NumRows];
            foreach (var index in masterArrayValues.Values)
            {
                foreach (var arrayRow in index.Item2)
                {
                    if (index.Item1 <= masterArray.NumRows)
                    {
						// Inserisce il numero di riga dell'array master nell'i-esima riga di ogni data validata
                        groupByIndices[arrayRow - 1] = (Variant)index.Item1;
                    }
                }
            }

            unmatchedItems.ForEach(x => groupByIndices[x - 1] = (Variant)unmatchedItemsBag.Item1);

			// Crea array a partire dalla lista di numeri di riga validati
			var array = new CalcValueArray(groupByIndices, true);
			// The result has the same row order as the data array, so the data array's row
			// associations are taken over unchanged.
			array.SetRowAssociationSource(data.RowAssociations);
            return RuntimeValueProxy.Proxy.CreateValue(array);
        }
    }
    #endregion

    #endregion
}
