/*
 * Declares a per-page store of nullable alignment values, keyed by page and property name, with
 * reset support and a page listing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Controls.UI
{
    public interface IPrintAlignmentValueExtractor
    {
        /// <summary>
        /// When propertyName is omitted, the compiler passes the calling member's name, so a
        /// property accessor keys values by its own name.
        /// </summary>
        double? GetValue(string page, [CallerMemberName] string propertyName = null);
        void ResetValue(string page, string propertyName);
        void SetValue(string page, double? value, [CallerMemberName] string propertyName = null);
        IEnumerable<PageAlignmentViewModel> GetAvailablePages(
            Func<string, ISheetViewModel> sheetViewModelResolver = null);
    }
}
