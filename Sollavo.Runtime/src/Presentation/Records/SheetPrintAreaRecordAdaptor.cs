/*
 * Serves a sheet's print areas by id. It wraps record entries in new SheetPrintArea objects on
 * every access and caches nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
    class SheetPrintAreaRecordAdaptor : ArrayItemAdaptorBase<string, ISheetPrintArea>
    {
        private readonly SheetPresentationRecord _record;

        public SheetPrintAreaRecordAdaptor(SheetPresentationRecord record)
        {
            _record = record;
        }

        public override int Count
        {
            get { return _record.PrintAreas.Length; }
        }

        public override IEnumerable<ISheetPrintArea> Items
        {
            get { return _record.PrintAreas.Select(pa => new SheetPrintArea(pa)); }
        }

        /// <summary>
        /// Linear, case-insensitive scan by id. The first match wins, and an unknown id gives null.
        /// </summary>
        public override ISheetPrintArea GetItem(string key)
        {
            for (int idx = 0; idx < _record.PrintAreas.Length; idx++)
            {
                if (_record.PrintAreas[idx].Id.Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    return new SheetPrintArea(_record.PrintAreas[idx]);
                }
            }

            return null;
        }
    }
}
