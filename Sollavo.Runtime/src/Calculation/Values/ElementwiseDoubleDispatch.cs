/*
 * Builds lazy arrays that apply a binary operation cell by cell, without storing results: an array
 * with a scalar on either side, two arrays of equal range, or two arrays of different shape over a
 * caller-chosen range. Nothing is computed up front, and each item read or enumeration runs the
 * operation again for the cells it touches. Every class calls it the same way: the right-hand
 * operand's Variant accepts the visitor, and the left-hand operand is passed in as its state. The
 * scalar-and-array forms share a base that holds one curry context and moves it to the current
 * cell before each computation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    /// <summary>
    /// Lazy wrapper over one source array: shape, column names and row associations come straight
    /// from the source, while each item is the result of ComputeValue for that cell.
    /// </summary>
    public abstract class ElementwiseArrayAdapterBase : VersionedDerivedArray
    {
        private readonly IValueArray _array;
        /// <summary>
        /// One context for the whole adapter, built over the source range; Evaluate overwrites its
        /// current position on each call, so it holds the cell most recently evaluated by any
        /// enumeration of this instance.
        /// </summary>
        private readonly ElementwiseCurryContext _elementwiseContext;

        /// <summary>
        /// Subclasses combine the source item at pos with their scalar operand; the context given
        /// here has already been set to pos.
        /// </summary>
        protected abstract Variant ComputeValue(MatrixPos pos, ElementwiseCurryContext elementwiseContext, Variant arrayValue);

        protected ElementwiseArrayAdapterBase(IValueArray array, IRuntimeFunctionContext baseContext) 
            : base(array)
        {
            _array = array;
            _elementwiseContext = new ElementwiseCurryContext(baseContext, _array.Range);
        }

        public override IEnumerable<Variant> Items
        {
            get { return _array.Range.Cells.Select(Evaluate); }
        }

        public override bool ArrayEquals(IValueArray other)
        {
            // Only the same instance counts as equal, because two adapters over equal arrays may
            // still hold different scalars and operations.
            return ReferenceEquals(this, other);
        }

        private IItemWithMatrixPos<Variant> EvaluateWithPos(MatrixPos pos)
        {
            return ItemWithMatrixPos.Create(pos, Evaluate(pos));
        }

        private Variant Evaluate(MatrixPos pos)
        {
            // The position is set before ComputeValue runs, so that an operation reading it
            // through the context sees the cell being computed rather than the one before.
            _elementwiseContext.SetCurrentPos(pos);
            Variant arrayValue = _array.GetItem(pos);
            return ComputeValue(pos, _elementwiseContext, arrayValue);
        }

        public override int NumRows { get { return _array.NumRows; } }
        public override int NumCols { get { return _array.NumCols; } }
        public override MatrixRange Range { get { return _array.Range; } }
        public override Variant GetItem(MatrixPos position)
        {
            return Evaluate(position);
        }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            return subRange.Cells.Select(Evaluate);
        }

        /// <summary>
        /// missingItemHandling is not used; every cell of the source range is evaluated and paired
        /// with its position.
        /// </summary>
        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return _array.Range.Cells.Select(EvaluateWithPos);
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return subRange.Cells.Select(EvaluateWithPos);
        }

        /// <summary>
        /// Column metadata is passed through unchanged because an elementwise result keeps the
        /// source's column layout.
        /// </summary>
        [SuppressMessage("ReSharper", "LoopCanBeConvertedToQuery")]
        public override IList<string> ColumnNames { get { return _array.ColumnNames; } }

        public override int FindColumn(string name)
        {
            return _array.FindColumn(name);
        }

        public override IRowAssociations RowAssociations
        {
            get { return _array.RowAssociations; }
        }
    }

    /// <summary>
    /// Scalar on the left, array on the right: the scalar is held as typed state and each array
    /// item is the value that accepts the visitor.
    /// </summary>
    public class DoubleDispatchScalarArray<TState> : ElementwiseArrayAdapterBase
    {
        private readonly TState _value1;
        private readonly IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, Variant> _operation;

        public DoubleDispatchScalarArray(TState value1, IValueArray source2, IRuntimeFunctionContext context, IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, Variant> operation) 
            : base(source2, context)
        {
            _value1 = value1;
            _operation = operation;
        }


        protected override Variant ComputeValue(MatrixPos pos, ElementwiseCurryContext elementwiseContext, Variant arrayValue)
        {
            // The array item is the one dispatched on, and the scalar goes in as state, keeping
            // the left operand in the state slot.
            return arrayValue.Accept(elementwiseContext, _value1, _operation);
        }
    }
    /// <summary>
    /// Array on the left, scalar on the right; the scalar is dispatched on for every cell, and the
    /// array item is passed as the left-hand state.
    /// </summary>
    public class DoubleDispatchArrayScalar : ElementwiseArrayAdapterBase
    {
        private readonly Variant _value2;
        private readonly IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, Variant> _operation;

        public DoubleDispatchArrayScalar(IValueArray source1, Variant value2, IRuntimeFunctionContext context, IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, Variant> operation) 
            : base(source1, context)
        {
            _value2 = value2;
            _operation = operation;
        }

        protected override Variant ComputeValue(MatrixPos pos, ElementwiseCurryContext elementwiseContext, Variant arrayValue)
        {
            return _value2.Accept(elementwiseContext, arrayValue, _operation);
        }
    }


    /// <summary>
    /// Array-with-array result for two sources of identical range; each cell pairs the items at the
    /// same position, with source1 as the left operand and source2 dispatched on.
    /// </summary>
    public class DoubleDispatchArrayArray : DerivedArrayBase
    {
        private readonly IValueArray _source1;
        private readonly IValueArray _source2;
        private readonly IRuntimeFunctionContext _context;
        private readonly IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, Variant> _operation;

        public DoubleDispatchArrayArray(IValueArray source1, IValueArray source2, IRuntimeFunctionContext context, IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, Variant> operation)
        {
            // Without this check, cell-by-cell pairing and the shape taken from source1 alone
            // would not line up; arrays of different shape belong in
            // DoubleDispatchMismatchedArrays.
            if (!source1.Range.Equals(source2.Range))
            {
                throw new ArgumentException("Both arrays to a binary operation must have the same dimensions");
            }

            _source1 = source1;
            _source2 = source2;
            _context = context;
            _operation = operation;
        }

        /// <summary>
        /// Adding the two versions lets a change in either source show up, e.g. versions 3 and 5
        /// give 8, and after source2 moves to 6 the result is 9.
        /// </summary>
        public override long Version { get { return _source1.Version + _source2.Version; } }

        public override bool ArrayEquals(IValueArray other)
        {
            var x = other as DoubleDispatchArrayArray;
            if (x == null)
            {
                return false;
            }

            // Equality depends on the sources and the operation.
            return _source1.ArrayEquals(x._source1) && _source2.ArrayEquals(x._source2) && Equals(_operation, x._operation);
        }

        public override bool UsesArrayRefs { get { return _source1.UsesArrayRefs || _source2.UsesArrayRefs; } }

        public override IEnumerable<Variant> Items
        {
            // Zipper pairs the items of the two sources, and missing items are not allowed on
            // either side; in each pair Item2 from source2 accepts the visitor with Item1 from
            // source1 as state.
            get { return _source1.Zipper(MissingItemHandling.NotAllowed, _source2, MissingItemHandling.NotAllowed).Select(i => i.Item2.Item.Accept(_context, i.Item1.Item, _operation)); }
        }

        public override int NumRows { get { return _source1.NumRows; } }
        public override int NumCols { get { return _source1.NumCols; } }
        public override MatrixRange Range { get { return _source1.Range; } }
        public override Variant GetItem(MatrixPos position)
        {
            // Reads the same position from both sources and computes only that one cell.
            return _source2.GetItem(position).Accept(_context, _source1.GetItem(position), _operation);
        }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            // Both sides are read with RaiseAnError whatever the caller asked for, and the two
            // sequences are walked in step, so their cell order must match.
            IEnumerable<IItemWithMatrixPos<Variant>> v1Items = _source1.ItemsInRangeWithPosition(subRange, MissingItemHandling.RaiseAnError);
            IEnumerable<IItemWithMatrixPos<Variant>> v2Items = _source2.ItemsInRangeWithPosition(subRange, MissingItemHandling.RaiseAnError);
            IEnumerator<IItemWithMatrixPos<Variant>> enum1 = v1Items.GetEnumerator();
            IEnumerator<IItemWithMatrixPos<Variant>> enum2 = v2Items.GetEnumerator();

            // The loop ends as soon as either enumerator runs out; because the ranges are equal,
            // both are expected to yield the same number of cells.
            while (enum1.MoveNext() && enum2.MoveNext())
            {
                yield return enum2.Current.Item.Accept(_context, enum1.Current.Item, _operation);
            }
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            // The missingItemHandling argument is ignored here as well; both sources are read with
            // RaiseAnError.
            IEnumerable<IItemWithMatrixPos<Variant>> v1Items = _source1.ItemsWithPosition(MissingItemHandling.RaiseAnError);
            IEnumerable<IItemWithMatrixPos<Variant>> v2Items = _source2.ItemsWithPosition(MissingItemHandling.RaiseAnError);
            IEnumerator<IItemWithMatrixPos<Variant>> enum1 = v1Items.GetEnumerator();
            IEnumerator<IItemWithMatrixPos<Variant>> enum2 = v2Items.GetEnumerator();

            while (enum1.MoveNext() && enum2.MoveNext())
            {
                // The position attached to each result is source1's, which matches source2's since
                // the ranges are equal.
                yield return ItemWithMatrixPos.Create(enum1.Current.Position, enum2.Current.Item.Accept(_context, enum1.Current.Item, _operation));
            }
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            IEnumerable<IItemWithMatrixPos<Variant>> v1Items = _source1.ItemsInRangeWithPosition(subRange, MissingItemHandling.RaiseAnError);
            IEnumerable<IItemWithMatrixPos<Variant>> v2Items = _source2.ItemsInRangeWithPosition(subRange, MissingItemHandling.RaiseAnError);
            IEnumerator<IItemWithMatrixPos<Variant>> enum1 = v1Items.GetEnumerator();
            IEnumerator<IItemWithMatrixPos<Variant>> enum2 = v2Items.GetEnumerator();

            while (enum1.MoveNext() && enum2.MoveNext())
            {
                yield return ItemWithMatrixPos.Create(enum1.Current.Position, enum2.Current.Item.Accept(_context, enum1.Current.Item, _operation));
            }
        }

        [SuppressMessage("ReSharper", "LoopCanBeConvertedToQuery")]
        public override IList<string> ColumnNames
        {
            get
            {
                return _source1.ColumnNames;
            }
        }

        public override int FindColumn(string name)
        {
            return _source1.FindColumn(name);
        }

        public override IRowAssociations RowAssociations
        {
            get { return _source1.RowAssociations; }
        }
    }


    /// <summary>
    /// Array-with-array result over an explicit range that may cover cells outside either source;
    /// any cell a source lacks is read as Empty, and the object serves as its own row associations.
    /// </summary>
    public class DoubleDispatchMismatchedArrays : DerivedArrayBase, IRowAssociations
    {
        private readonly IValueArray _source1;
        private readonly IValueArray _source2;
        /// <summary>
        /// Output range from the caller, independent of both source ranges; it sets NumRows,
        /// NumCols and which cells are enumerated.
        /// </summary>
        private readonly MatrixRange _range;
        private readonly IRuntimeFunctionContext _context;
        private readonly IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, Variant> _operation;
        /// <summary>
        /// Column names, built on first read and cached from then on.
        /// </summary>
        private IList<string> _columnNames;

        public DoubleDispatchMismatchedArrays(IValueArray source1, IValueArray source2, MatrixRange range, IRuntimeFunctionContext context, IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, Variant> operation)
        {
            _source1 = source1;
            _source2 = source2;
            _range = range;
            _context = context;
            _operation = operation;
        }

        public override long Version { get { return _source1.Version + _source2.Version; } }

        public override bool ArrayEquals(IValueArray other)
        {
            var x = other as DoubleDispatchMismatchedArrays;
            if (x == null)
            {
                return false;
            }

            // Equality compares the sources and the operation; the range is not compared.
            return _source1.ArrayEquals(x._source1) && _source2.ArrayEquals(x._source2) && Equals(_operation, x._operation);
        }

        public override bool UsesArrayRefs { get { return _source1.UsesArrayRefs || _source2.UsesArrayRefs; } }

        /// <summary>
        /// Left operand at pos, or Empty when pos lies outside source1's range, so the operation
        /// still runs for cells covered only by source2.
        /// </summary>
        public Variant GetItem1(MatrixPos pos)
        {
            return _source1.Range.Contains(pos) ? _source1.GetItem(pos) : RuntimeValueProxy.Empty;
        }

        public Variant GetItem2(MatrixPos pos)
        {
            return _source2.Range.Contains(pos) ? _source2.GetItem(pos) : RuntimeValueProxy.Empty;
        }

        public override IEnumerable<Variant> Items
        {
            // Each cell of the output range is computed on demand; a cell outside both sources
            // gives the operation Empty on both sides.
            get { return _range.Cells.Select(p => GetItem2(p).Accept(_context, GetItem1(p), _operation)); }
        }

        public override int NumRows { get { return _range.NumRows; } }
        public override int NumCols { get { return _range.NumCols; } }
        public override MatrixRange Range { get { return _range; } }
        public override Variant GetItem(MatrixPos position)
        {
            return GetItem2(position).Accept(_context, GetItem1(position), _operation);
        }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            return subRange.Cells.Select(p => GetItem2(p).Accept(_context, GetItem1(p), _operation));
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return _range.Cells.Select(p => ItemWithMatrixPos.Create(p, GetItem2(p).Accept(_context, GetItem1(p), _operation)));
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return subRange.Cells.Select(p => ItemWithMatrixPos.Create(p, GetItem2(p).Accept(_context, GetItem1(p), _operation)));
        }

        [SuppressMessage("ReSharper", "LoopCanBeConvertedToQuery")]
        public override IList<string> ColumnNames
        {
            get
            {
                // Built once; later reads return the same list even if source1's names change.
                if (_columnNames == null)
                {
                    _columnNames = new string[_range.NumCols];
                    for (int i = 0; i < _range.NumCols; i++)
                    {
                        // Names come from source1 for the columns it has and are blank after that,
                        // e.g. source1 with 2 columns and a 4-column range gives its two names
                        // followed by "" and "".
                        _columnNames[i] = i < _source1.NumCols ? _source1.ColumnNames[i] : "";
                    }
                }
                return _columnNames;
            }
        }

        /// <summary>
        /// Looks up only source1's columns, so a name is never matched to a column beyond source1's
        /// width.
        /// </summary>
        public override int FindColumn(string name)
        {
            return _source1.FindColumn(name);
        }

        public override IRowAssociations RowAssociations
        {
            // Returns this so that rows outside source1 can be given null associations by
            // AssociatedRow below.
            get { return this; }
        }

        int IRowAssociations.NumRows
        {
            get { return _range.NumRows; }
        }

        RowAssociation IRowAssociations.AssociatedRow(int rowNum)
        {
            // Rows up to and including source1's row count use source1's associations, and later
            // rows get a null association; e.g. with 4 source rows, rowNum 4 uses source1 and
            // rowNum 5 is null.
            if (rowNum <= _source1.NumRows)
            {
                return _source1.RowAssociations.AssociatedRow(rowNum);
            }
            return RowAssociation.NullRowAssociation(rowNum);
        }
    }
}
