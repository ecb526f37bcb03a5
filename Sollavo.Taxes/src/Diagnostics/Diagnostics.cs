/*
 * Diagnostic severity levels and a bit-flag filing type for filtering.
 */
using System;
using System.Collections.Concurrent;

using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Diagnostics
{
    public enum DiagnosticItemLevel { Error, Warning, Information }

    [Flags]
    public enum FilingType
    {
        None = 0,
        Paper = 1,
        Efile = 2,
        /// <summary>
        /// Combines Paper and Efile, so its value is 3.
        /// </summary>
        PaperOrEfile = Paper | Efile,
        DebitCardRefund = 4
    }
}
