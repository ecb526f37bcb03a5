/*
 * Serves a sheet's expandable sections by id. It builds a SheetSection from the matching record on
 * first lookup and caches it without regard to case. The section's fields are copied from the
 * record at that time, and its bound array reference is resolved to a uniform id through the
 * shared context. Enumerating Items goes through GetItem, so it creates and caches every section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
    class SheetSectionRecordAdaptor : IArrayItemAdaptor<string, ISheetSection>
    {
        private readonly SheetPresentation _sheetPresentation;
        private readonly SheetPresentationRecord _record;
        private readonly FormPresenationRecordCacheContext _context;
        /// <summary>
        /// Case-insensitive keys let any spelling of an id reach the same cached section.
        /// </summary>
        private readonly IDictionary<string, ISheetSection> _sections =
                new Dictionary<string, ISheetSection>(StringComparer.OrdinalIgnoreCase);

        public SheetSectionRecordAdaptor(SheetPresentation sheetPresentation,
            SheetPresentationRecord record, FormPresenationRecordCacheContext context)
        {
            _sheetPresentation = sheetPresentation;
            _record = record;
            _context = context;
        }

        public int Count
        {
            get { return _record.ExpandableSections.Length; }
        }

        public IEnumerable<ISheetSection> Items
        {
            // Each id goes through GetItem, so sections are created once and reused across
            // enumerations.
            get { return _record.ExpandableSections.Select(es => GetItem(es.Id)); }
        }

        public ISheetSection GetItem(string key)
        {
            return PrivateGetItem(key);
        }

        /// <summary>
        /// The cache is checked first, then the records are scanned in order, so with duplicate ids
        /// the first match wins. An unknown id returns null and caches nothing.
        /// </summary>
        private ISheetSection PrivateGetItem(string key)
        {
            ISheetSection section;
            if (_sections.TryGetValue(key, out section))
            {
                return section;
            }

            for (int idx = 0; idx < _record.ExpandableSections.Length; idx++)
            {
                if (_record.ExpandableSections[idx].Id.Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    SheetSectionRecord sectionRecord = _record.ExpandableSections[idx];
                    // The values are copied, not read through, so the cached section keeps what
                    // the record held at first lookup.
                    SheetSection sheetSection =
                        new SheetSection(sectionRecord.Id)
                            {
                                ActiveRecordName = sectionRecord.ActiveRecordName,
                                BoundArray = _context.GetUniformId(sectionRecord.BoundArray),
                                MaxVisibleRecords = sectionRecord.MaxVisibleRecords,
                                MinVisibleRecords = sectionRecord.MinVisibleRecords,
                                Orientation = sectionRecord.Orientation,
                                SectionType = sectionRecord.SectionType,
                                Start = sectionRecord.Start,
                                Stride = sectionRecord.Stride
                            };

                    _sections.Add(key, sheetSection);
                    return sheetSection;
                }
            }

            return null;
        }
    }
}
