/*
 * Keeps a table of cell format copies whose Index matches their position in the table.
 * AddUniqueFormat appends without checking for duplicates until FindOrCreate has been called once.
 * From then on a dictionary keyed by CellFormatEqualityComparer exists, and both methods return an
 * equal stored format when there is one.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Presentation.Standard
{
    public class CellFormatCache
    {
        private readonly List<ICellFormat> _formatTable = new List<ICellFormat>();
        private Dictionary<ICellFormat, ICellFormat> _formats;

        public int Count
        {
            get { return _formatTable.Count; }
        }

        public ICellFormat AddUniqueFormat(ICellFormat fmt)
        {
            if (_formats != null)
            {
                return FindOrCreate(fmt);
            }
            var newFormat = new CellFormat(fmt);
            // Index is the count before the add, so the first format stored gets 0 and the third
            // gets 2.
            newFormat.SetIndex(_formatTable.Count);
            _formatTable.Add(newFormat);
            return newFormat;
        }

        public ICellFormat GetFormatByIndex(int idx)
        {
            // Indexes the list directly, so an index outside 0 to Count-1 throws
            // ArgumentOutOfRangeException.
            return _formatTable[idx];
        }

        public ICellFormat FindOrCreate(ICellFormat fmt)
        {
            ICellFormat foundFormat;

            // Builds the lookup on first use from the existing table. Duplicates added earlier
            // through AddUniqueFormat resolve to the first matching entry in the table.
            if (_formats == null)
            {
                _formats = new Dictionary<ICellFormat, ICellFormat>(new CellFormatEqualityComparer());
                foreach (var existingCellFormat in _formatTable)
                {
                    if (!_formats.ContainsKey(existingCellFormat))
                        _formats.Add(existingCellFormat, existingCellFormat);
                }
            }

            if (_formats.TryGetValue(fmt, out foundFormat))
                return foundFormat;

            // The table keeps its own CellFormat copy with a cache-assigned Index rather than the
            // instance passed in.
            var newFormat = new CellFormat(fmt);
            newFormat.SetIndex(_formatTable.Count);

            foundFormat = newFormat;

            _formatTable.Add(foundFormat);
            _formats.Add(foundFormat, foundFormat);

            return foundFormat;
        }
    }
}
