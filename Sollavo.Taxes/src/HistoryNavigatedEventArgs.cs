using System;

namespace Sollavo.Taxes
{
    /// <summary>
    /// Describes one navigation step. The setters are internal, so only this assembly fills them.
    /// </summary>
    public class HistoryNavigatedEventArgs<T> : EventArgs
    {
        public HistoryNavigateDirection Direction { get; internal set; }
        public HistoryPoint<T> HistoryPoint { get; internal set; }
    }
}
