/*
 * Named diagnostics pass turning one input into results, with contravariant input and covariant
 * output.
 */
using System.Collections.Generic;

namespace Sollavo.Taxes.Diagnostics
{
    public interface IDiagnosticsProvider<in TIn, out TOut>
    {
        string ProviderName { get; }
        IEnumerable<TOut> RunDiagnostics(TIn forms);
    }
}
