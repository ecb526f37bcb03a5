/*
 * Turns the sheet records of one form record into SheetPresentation objects, creating each sheet
 * on its first lookup and caching it by name without regard to case. Enumerating Items goes
 * through GetItem, so it creates and caches every sheet, and later lookups return the same
 * instances.
 */
using Sollavo.Core;
using Sollavo.Core.IO.Records;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Presentation.Records
{
    class SheetPresentationAdaptor
        : ArrayItemAdaptorBase<string, ISheetPresentation>,
        IRecordItemCache<string, ISheetPresentation>
    {
        private readonly FormPresenationRecordCacheContext _context;
        private readonly IFormPresentation _parent;
        private readonly FormPresentationRecord _record;
        /// <summary>
        /// Case-insensitive keys let "Sheet1" and "SHEET1" share one cached sheet.
        /// </summary>
        private readonly IDictionary<string, ISheetPresentation> _sheets =
                new Dictionary<string, ISheetPresentation>(StringComparer.OrdinalIgnoreCase);

        public SheetPresentationAdaptor(IFormPresentation parent, FormPresentationRecord record, FormPresenationRecordCacheContext context)
        {
            _parent = parent;
            _record = record;
            _context = context;
        }

        public override int Count => _record.Sheets.Length;

        public override IEnumerable<ISheetPresentation> Items
        {
            // Every enumeration goes through GetItem, so sheets are created at most once and then
            // reused.
            get { return _record.Sheets.Select(spr => GetItem(spr.Name)); }
        }

        public override ISheetPresentation GetItem(string key)
        {
            return PrivateGetItem(key);
        }

        /// <summary>
        /// The cache is checked first, then the records are scanned in order, so with duplicate
        /// names the first match wins. An unknown name returns null and caches nothing.
        /// </summary>
        private ISheetPresentation PrivateGetItem(string key)
        {
            ISheetPresentation sheet;
            if (_sheets.TryGetValue(key, out sheet))
            {
                return sheet;
            }

            for (int idx = 0; idx < _record.Sheets.Length; idx++)
            {
                SheetPresentationRecord sheetPresentationRecord = _record.Sheets[idx];
                if (sheetPresentationRecord.Name.Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    SheetPresentation sheetPresentation = new SheetPresentation(_parent, sheetPresentationRecord, _context);
                    // The key is stored as the caller spelled it; the case-insensitive comparer
                    // still matches any other spelling.
                    _sheets.Add(key, sheetPresentation);
                    return sheetPresentation;
                }
            }

            return null;
        }
    }
}
