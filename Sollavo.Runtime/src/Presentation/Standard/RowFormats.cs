using System.Collections.Generic;
using Sollavo.Core.Collections.Spans;

namespace Sollavo.Runtime.Presentation.Standard
{
    /// <summary>
    /// A matrix of all row formats across a sheet.
    /// </summary>
    internal class RowFormats :  FormatSpans<RowFormat>
    {
        protected override IList<IValueSpan<RowFormat>> InternalSpanList => _spanList;

        /// <summary>
        /// A span list of all the row formats for a given sheet.
        /// </summary>
        private readonly IList<IValueSpan<RowFormat>> _spanList = new List<IValueSpan<RowFormat>>();

        public RowFormats()
        {
        }
    }
}
