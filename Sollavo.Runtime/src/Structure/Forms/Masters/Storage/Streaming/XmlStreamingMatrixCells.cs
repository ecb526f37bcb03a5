/*
 * Holds the cells of one streamed XML sheet in memory as static calc cells, keyed by position. The
 * constructor reads each cell element once from the sheet root, builds a cell object for it and
 * stores it. The lookup and enumeration members then work only on that dictionary. Range and its
 * column and row counts are parsed again from the root's "s" attribute on every call. Besides the
 * ordinary "c" elements, the semicolon-separated position lists in "emptycells" and "nullcells"
 * are turned into synthetic elements, so those positions become cells too.
 */
namespace Sollavo.Runtime.Structure.Forms.Masters.Storage.Streaming
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Core;
    using Core.Matrix;
    using Static;

    internal class XmlStreamingMatrixCells : IMatrix<IStaticCalcCell>
    {
        private const bool ReadEmptyCells = true;
        private const bool ReadNullCells = true;
        private readonly IDictionary<MatrixPos, IItemWithMatrixPos<IStaticCalcCell>> _cells = new Dictionary<MatrixPos, IItemWithMatrixPos<IStaticCalcCell>>();
        private readonly IXmlStreamingStaticCalcSheet _sheet;
        private readonly IConverter<int, string> _stringLookup;

        public XmlStreamingMatrixCells(IXmlStreamingStaticCalcSheet sheet, IConverter<int, string> stringLookup, bool allowStaticConversionHack = false)
        {
            _sheet = sheet;
            _stringLookup = stringLookup;
            // Each position may appear only once across the cell, null and empty lists, because
            // Dictionary.Add throws on a duplicate key.
            foreach (var xCell in CellElements)
            {
                var pos = MatrixPos.Parse(xCell.GetAttributeAsString("r"));
                // The flag is passed through to the cell as its isValidationSheet argument.
                var cell = ItemWithMatrixPos.Create<IStaticCalcCell>(pos, CreateCell(xCell, pos, allowStaticConversionHack));
                _cells.Add(pos, cell);
            }
        }

        private IEnumerable<XElement> CellElements
        {
            get
            {
                // The root must contain a "cells" element, or the Elements call below fails on
                // null.
                var cells = _sheet.Root.Element("cells");

                var empty = Enumerable.Empty<XElement>();
                var emptyCells = empty;
                var emptyContent = _sheet.Root.Element("emptycells");
                // Example: "A1;B2;" yields two elements, A1 and B2. Each is typed "s" with empty
                // content, so its StaticValue is an empty string. The text is trimmed first, and
                // RemoveEmptyEntries drops the trailing separator.
                emptyCells = (emptyContent == null ? string.Empty : emptyContent.Value.Trim()).Split(new[] {';'}, System.StringSplitOptions.RemoveEmptyEntries).Select(x => new XElement("c", new XAttribute("r", x), new XAttribute("t", "s"), string.Empty));

                var nullCells = empty;
                var nullContent = _sheet.Root.Element("nullcells");
                // Null cells are typed "n", which StaticValue maps to Variant.Empty. Unlike the
                // empty list, this text is not trimmed.
                nullCells = (nullContent == null ? string.Empty : nullContent.Value).Split(new[] {';'}, System.StringSplitOptions.RemoveEmptyEntries).Select(x => new XElement("c", new XAttribute("r", x), new XAttribute("t", "n")));

                // Order matters for repeated positions: real cells are added first, so a position
                // repeated in a later list is the one that throws.
                return cells.Elements("c").Concat(nullCells).Concat(emptyCells);
            }
        }

        public IEnumerable<IStaticCalcCell> Items => ItemsWithPosition(MissingItemHandling.NullValue).Select(x => x.Item);

        public MatrixRange Range => MatrixRange.Parse(_sheet.Root.GetAttributeAsString("s"));

        public int NumCols => Range.NumCols;

        public int NumRows => Range.NumRows;

        public void Clear()
        {
            _cells.Clear();
        }

        public void ClearRange(MatrixRange range)
        {
            throw new System.NotImplementedException();
        }

        public IStaticCalcCell GetItem(MatrixPos position)
        {
            IItemWithMatrixPos<IStaticCalcCell> item;
            if (_cells.TryGetValue(position, out item))
            {
                return item.Item;
            }

            return null;
        }

        /// <summary>
        /// Never creates anything: created is always false, and an unknown position gives null.
        /// </summary>
        public IStaticCalcCell GetOrCreateItem(MatrixPos position, out bool created)
        {
            created = false;
            return GetItem(position);
        }

        public IEnumerable<IStaticCalcCell> ItemsInRange(MatrixRange subRange)
        {
            return ItemsInRangeWithPosition(subRange, MissingItemHandling.NullValue).Select(x => x.Item);
        }

        public IEnumerable<IItemWithMatrixPos<IStaticCalcCell>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return ItemsWithPosition(missingItemHandling).Where(x => subRange.Contains(x.Position));
        }

        public IEnumerable<IItemWithMatrixPos<IStaticCalcCell>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            // Returns only the cells parsed in the constructor; positions without an element are
            // not filled in.
            return _cells.Values;
        }

        private XmlStreamingStaticCalcCell CreateCell(XElement xCell, MatrixPos pos, bool useHack)
        {
            return new XmlStreamingStaticCalcCell(_sheet, pos, xCell, _stringLookup, useHack);
        }
    }
}
