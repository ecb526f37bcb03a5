/*
 * Holds column formats as spans, supplying the base FormatSpans with its own private list through
 * InternalSpanList.
 */
using System.Collections.Generic;
using Sollavo.Core.Collections.Spans;
using Sollavo.Runtime.Presentation.Delta;

namespace Sollavo.Runtime.Presentation.Standard
{
    /// <summary>
    /// Holds ColumnFormat information and layout everything together. 
    /// </summary>
    internal class ColumnFormats : FormatSpans<ColFormat>
    {
        public ColumnFormats()
        { }
        /// <summary>
        /// The base class reads and edits spans only through InternalSpanList, which returns this
        /// list.
        /// </summary>
        private readonly IList<IValueSpan<ColFormat>> _spanList = new List<IValueSpan<ColFormat>>();
        protected override IList<IValueSpan<ColFormat>> InternalSpanList { [System.Diagnostics.DebuggerStepThrough]get { return _spanList; } }
    }
}
