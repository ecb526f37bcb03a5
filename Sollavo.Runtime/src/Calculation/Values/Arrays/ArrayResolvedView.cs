/*
 * Wraps a source array so that every value read through it is passed to
 * ResolveValueVisitor.Resolve with the stored context. Shape, range, column names, column lookup
 * and row associations come straight from the source. Nothing is cached, so each enumeration or
 * GetItem call resolves again and follows the source's current contents.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    /// <summary>
    /// A read-only view into an array where all values are resolved at the time they are read
    /// </summary>
    public class ArrayResolvedView : VersionedDerivedArray
    {
        /// <summary>
        /// Context handed to every Resolve call; the view itself never changes it.
        /// </summary>
        private readonly IRuntimeFunctionContext _context;
        private readonly IValueArray _source;

        public ArrayResolvedView(IRuntimeFunctionContext context, IValueArray source):base(source)
        {
            _context = context;
            _source = source;
        }

        /// <summary>
        /// Select is deferred, so resolution runs only as the caller enumerates, once per item on
        /// each pass.
        /// </summary>
        public override IEnumerable<Variant> Items => _source.Items.Select(v => ResolveValueVisitor.Resolve(_context, v, false));

        public override int NumRows => _source.NumRows;

        public override int NumCols => _source.NumCols;

        public override MatrixRange Range => _source.Range;

        public override Variant GetItem(MatrixPos position)
        {
            // A single cell is resolved with the same context and flag as the enumerations, so
            // indexed and enumerated reads agree.
            return ResolveValueVisitor.Resolve(_context, _source.GetItem(position), false);
        }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            return _source.ItemsInRange(subRange).Select(v => ResolveValueVisitor.Resolve(_context, v, false));
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            // Positions are kept from the source and only the item is replaced by its resolved
            // value, so how missing slots are treated is left to the source.
            return _source.ItemsWithPosition(missingItemHandling).Select(i => ItemWithMatrixPos.Create(i.Position, ResolveValueVisitor.Resolve(_context, i.Item, false)));
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return _source.ItemsInRangeWithPosition(subRange, missingItemHandling).Select(i=>ItemWithMatrixPos.Create(i.Position, ResolveValueVisitor.Resolve(_context, i.Item, false)));
        }

        /// <summary>
        /// Column metadata is passed through unresolved; only cell values go through Resolve.
        /// </summary>
        public override IList<string> ColumnNames => _source.ColumnNames;

        public override int FindColumn(string name)
        {
            return _source.FindColumn(name);
        }

        public override IRowAssociations RowAssociations => _source.RowAssociations;
    }
}
