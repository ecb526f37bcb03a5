/*
 * Per-cell diagnostics hooks that receive a form, a sheet and, where relevant, a cell, plus a
 * string-keyed dictionary that lets the calls share state.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

using Sollavo.Runtime.Structure.Forms;
using Sollavo.Taxes.Diagnostics;

namespace Sollavo.Taxes.Diagnostics
{
    public interface IPerCellDiagnosticsProvider
    {
        /// <summary>
        /// The shared dictionary is concurrent, so it can be read and written from several threads
        /// at once.
        /// </summary>
        IEnumerable<DiagnosticItem> Process(IForm form, ISheet sheet, ICell cell,
            ConcurrentDictionary<string, object> context);

        IEnumerable<DiagnosticItem> ProcessSheet(IForm form, ISheet sheet, ConcurrentDictionary<string, object> state);

        IEnumerable<DiagnosticItem> PreProcess(IForm form, ISheet sheet, ICell cell,
            ConcurrentDictionary<string, object> state);

        void Finished();
    }
}
