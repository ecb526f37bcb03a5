/*
 * Implements an INDEX-style lookup as a curried visitor. The first argument must be a matrix range
 * reference, which is paired with an index of 0. The second integer then fills the pair's int
 * slot, and an optional third integer is folded in by ProcessThirdArg. That int slot carries
 * either a pending index or a sentinel, and the final result builder turns it into a cell
 * reference, a whole row or column range, or an error value.
 */
using System;

using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(29)]
    public class RuntimeFunctionIndex :
        CurryingVisitorRangeReference<Tuple<IMatrixRangeReference, int>>, IRuntimeFunction
    {
        /// <summary>
        /// Handles the third argument: ProcessThirdArg folds the integer into the state,
        /// TwoArgResult builds the result when no third argument follows, and ThreeArgResult builds
        /// it otherwise.
        /// </summary>
        private static readonly CurryInt<Tuple<IMatrixRangeReference, int>> _arg3Visitor =
            new CurryInt<Tuple<IMatrixRangeReference, int>>(
                ProcessThirdArg, TwoArgResult, CurryVisitor.CalculatedReturn<Tuple<IMatrixRangeReference, int>>(ThreeArgResult));

        /// <summary>
        /// Declared after _arg3Visitor because static readonly initializers run in textual order;
        /// swapping them would pass null as the next visitor. A call with only the range gives the
        /// invalid-value error.
        /// </summary>
        private static readonly CurryInt<Tuple<IMatrixRangeReference, int>> _arg2Visitor =
            new CurryInt<Tuple<IMatrixRangeReference, int>>(
                CurryArgument.Assign2Of2, CurryResult.InvalidValue<Tuple<IMatrixRangeReference, int>>, _arg3Visitor);

        protected override CurryState<Tuple<IMatrixRangeReference, int>> VisitMatrixRangeReference(
            IRuntimeFunctionContext context, Tuple<IMatrixRangeReference, int> state, IMatrixRangeReference reference)
        {
            return new CurryState<Tuple<IMatrixRangeReference, int>>(Tuple.Create(reference, 0), _arg2Visitor);
        }

        private static Variant ToCellReference(IMatrixRangeReference matrixReference, MatrixPos matrixPos)
        {
            // The cast requires a RangeReference, whose Sheet resolves the cell position; any
            // other IMatrixRangeReference implementation throws InvalidCastException.
            return RuntimeValueProxy.Proxy.CreateValue(
                new CellReference(
                    ((RangeReference)matrixReference).Sheet.GetChildReference(matrixPos, true), true, true));
        }

        private static Variant ThreeArgResult(IRuntimeFunctionContext context, Tuple<IMatrixRangeReference, int> state)
        {
            var idx = state.Item2;

            // Decodes the sentinels written by ProcessThirdArg: int.MaxValue means an index lies
            // outside the range, int.MinValue means both indexes were zero, and 0 means the state
            // already holds the selected row or column slice.
            if (idx == int.MaxValue)
            {
                // out of range
                return RuntimeValueProxy.RuntimeErrorInvalidReference;
            }
            else if (idx == int.MinValue)
            {
                // out of range but NA
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            else if (idx == 0)
            {
                // Three range args. NOT a Cell reference
                return RuntimeValueProxy.Proxy.CreateValue(state.Item1);
            }
            else
            {
                // Three range args. Two column offset
                var cr = state.Item1.Range;
                var mr = state.Item1;
                // Item1 is the row slice built by ProcessThirdArg, so column number 3 offsets (0,
                // 2) from its first cell and lands on the third cell of that row.
                return ToCellReference(mr, cr.Cell1.Offset(0, idx - 1));
            }
        }

        private static Variant TwoArgResult(
            IRuntimeFunctionContext context, Tuple<IMatrixRangeReference, int> state)
        {
            var cr = state.Item1.Range;

            // With two arguments the range must be one-dimensional. A range taller than wide is
            // treated as a column and anything else as a row, so a 1x1 range takes the row branch
            // and a 2x2 range fails its NumRows check.
            if (cr.NumRows > cr.NumCols)
            {
                // A single column
                if (cr.NumCols != 1)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidReference;
                }

                var idx1 = state.Item2;
                // The index is 1-based: for a 5-row column, index 3 offsets two rows down from
                // Cell1, while 0, negatives and 6 give the invalid-reference error.
                if (idx1 < 1 || idx1 > cr.NumRows)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidReference;
                }

                // Two range args. So it is a Cell reference.
                var mr = state.Item1;
                return ToCellReference(mr, cr.Cell1.Offset(idx1 - 1, 0));
            }
            else
            {
                // A single row
                if (cr.NumRows != 1)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidReference;
                }

                var idx0 = state.Item2;
                if (idx0 < 1 || idx0 > cr.NumCols)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidReference;
                }

                // Two range args. So it is a Cell reference.
                var mr = state.Item1;
                return ToCellReference(mr, cr.Cell1.Offset(0, idx0 - 1));
            }
        }

        private static Tuple<IMatrixRangeReference, int> ProcessThirdArg(
            IRuntimeFunctionContext context, Tuple<IMatrixRangeReference, int> state, int columnNumber)
        {
            var rowNumber = state.Item2;
            var rangeReference = state.Item1 as RangeReference;
            var cr = state.Item1.Range;

            // rowNumber is the second argument and columnNumber the third. Failures keep the
            // original range and store int.MaxValue, because this step returns only state;
            // ThreeArgResult later maps that sentinel to the error.
            if (columnNumber < 0 || rowNumber < 0)
            {
                // out of range
                return Tuple.Create(state.Item1, int.MaxValue);
            }

            // Reference not a range, out of range or not given
            if (rangeReference == null || rowNumber > cr.NumRows || columnNumber > cr.NumCols)
            {
                // out of range
                return Tuple.Create(state.Item1, int.MaxValue);
            }

            // Zero selects a whole dimension: row 0 with column k selects column k, row r with
            // column 0 selects row r, and both zero is the invalid-value case.
            if (rowNumber == 0)
            {
                if (columnNumber == 0)
                {
                    // out of range but NA
                    return Tuple.Create(state.Item1, int.MinValue);
                }
                else
                {
                    // Single row
                    if (columnNumber > cr.NumCols)
                    {
                        // out of range
                        return Tuple.Create(state.Item1, int.MaxValue);
                    }

                    return Tuple.Create(
                        (IMatrixRangeReference)new RangeReference(rangeReference.Sheet)
                        {
                            // Index 0 in the new state makes ThreeArgResult return this column
                            // range itself rather than a cell.
                            Position = new CellRangeWithAbsoluteInformation(rangeReference.Range.ColumnAt(columnNumber), true, true, true, true)
                        }, 0);
                }
            }
            else
            {
                if (columnNumber == 0)
                {
                    // Single column
                    return Tuple.Create(
                        (IMatrixRangeReference)new RangeReference(rangeReference.Sheet)
                        {
                            Position = new CellRangeWithAbsoluteInformation(rangeReference.Range.RowAt(rowNumber), true, true, true, true)
                        }, 0);
                }
                else
                {
                    // We have a true range
                    return Tuple.Create(
                        (IMatrixRangeReference)new RangeReference(rangeReference.Sheet)
                        {
                            // Keeps only the chosen row and carries columnNumber forward, so
                            // ThreeArgResult picks the cell by offsetting within this row.
                            Position = new CellRangeWithAbsoluteInformation(rangeReference.Range.RowAt(rowNumber), true, true, true, true)
                        }, columnNumber);
                }
            }
        }
    }
}
