using System;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    ///  The AnyReturnsOpenedEvent publisher sets the result and the subscriber(s) take the action.
    /// </summary>
    public class AnyReturnsOpenedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether any returns are opened.
        /// </summary>
        /// <value>
        /// <c>true</c> if any returns are opened; otherwise, <c>false</c>.
        /// </value>
        public bool HasOpenedReturns { get; set; }
    }
}
