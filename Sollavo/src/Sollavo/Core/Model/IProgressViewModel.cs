using System;
using System.Threading;

namespace Sollavo.Core.Model
{
    /// <summary>
    /// A progress view for an operation that reports T: the operation reports through
    /// EventProgress and stops when Token is cancelled; the view hears each report through
    /// ProgressChanged.
    /// </summary>
    public interface IProgressViewModel<T>
    {
        event EventHandler<EventArgs<T>> ProgressChanged;

        IProgressWithEvent<T> EventProgress { get; }

        CancellationToken Token { get; }
    }
}
