/*
 * Searches one column of an array for the first item that meets a criterion. It returns either
 * that item's row number or the value at that row in another column. The arguments are read in
 * order: criterion, array, optional search column and optional return column. If the criterion is
 * itself an array, each of its items becomes a separate search, and the results form an array of
 * the same shape.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(465)]
    public class RuntimeFunctionAfind
        : IRuntimeFunction
    {
        /// <summary>
        /// Accepts two to four arguments. Any other count is recorded as an error event and gives
        /// an invalid-value result.
        /// </summary>
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 4)
            {
                context.RecordErrorEvent("wrong number of arguments to function AFIND");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        /// <summary>
        /// `returnCol` -1 means the row number is returned. With no match, the result is 0 in that
        /// case and not-available otherwise.
        /// </summary>
        private static Variant PerformFind(IRuntimeFunctionContext context,
            IRuntimeValueVisitor<IRuntimeFunctionContext, bool> criterion,
            IValueArray array,
            int searchCol,
            int returnCol)
        {
            // This covers a single criterion item from an array criterion that did not resolve;
            // that one cell becomes invalid.
            if (criterion is null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // Missing items in the search column are skipped, and the first match in iteration
            // order wins.
            foreach (var y in array.ItemsInRangeWithPosition(array.Range.ColumnAt(searchCol),
                         MissingItemHandling.Ignore))
            {
                if (y.Item.Accept(context, criterion))
                {
                    return returnCol == -1
                        ? RuntimeValueProxy.Create(y.Position.Row)
                        : array.GetItem(y.Position.Row, returnCol);
                }
            }

            // Without a match, a value lookup cannot produce a result, so it gives not-available
            // rather than 0.
            if (returnCol != -1)
            {
                return RuntimeValueProxy.RuntimeErrorNotAvailable;
            }

            return Variant.ZeroInt32;
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // The raw argument is kept because it is resolved again as an array if it is not a
            // single criterion.
            var criterionArg = arguments.PopArg();
            var criterion = ResolveCriterionVisitor.Resolve(context, criterionArg);
            var array = ResolveArrayVisitor.Resolve(context, arguments.PopArg());
            if (array is null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // The search column defaults to the first column.
            var searchCol = 1;
            if (arguments.HasArgsRemaining)
            {
                searchCol = ResolveColumnVisitor.Resolve(context, array, arguments.PopArg());
                // A resolved column of 0 means the column argument could not be used.
                if (searchCol == 0)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
            }

            // -1 marks that no return column was given, so the row number is returned.
            var returnCol = -1;

            if (arguments.HasArgsRemaining)
            {
                returnCol = ResolveColumnVisitor.Resolve(context, array, arguments.PopArg());
                if (returnCol == 0)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
            }

            // A criterion that did not resolve is tried as an array of criteria; if it is not an
            // array either, the call is invalid.
            if (criterion is null)
            {
                var items = ResolveArrayVisitor.Resolve(context, criterionArg);
                if (items is null)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                // Each item of the criterion array is resolved and searched on its own. For
                // example, criteria {a, b} give a two-item result of their two lookups.
                var op = new ArrayScalarUnaryOp(items, (pos, crit) =>
                {
                    var criterionItem = ResolveCriterionVisitor.Resolve(context, crit);
                    return PerformFind(context, criterionItem, array, searchCol, returnCol);
                })
                {
                    // The result array takes its column names from the criterion array.
                    UseSourceColumnNames = true
                };

                return RuntimeValueProxy.Proxy.CreateValue(op);
            }

            return PerformFind(context, criterion, array, searchCol, returnCol);
        }
    }
}
