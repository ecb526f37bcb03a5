namespace Sollavo.Max.Modules.TaxManager.Events
{
    using System.Collections.Generic;
    using Prism.Events;
    using Sollavo.Runtime.Structure.Forms.Common;

    /// <summary>
    /// Published through Prism's event aggregator when returns are opened.
    /// </summary>
    public class OpenedReturnsEvent : PubSubEvent<OpenedReturnsEventArgs>
    {
    }

    /// <summary>
    /// HasOpenedReturns is set separately from Returns, so subscribers should not assume the two
    /// agree.
    /// </summary>
    public class OpenedReturnsEventArgs
    {
        /// <summary>
        /// Gets or sets the list of returns that were opened.
        /// </summary>
        /// <value>The returns.</value>
        public IList<IFormsetDescriptor> Returns { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the form driven search's current has opened returns or not.
        /// </summary>
        /// <value><c>true</c> if this instance has opened returns; otherwise, <c>false</c>.</value>
        public bool HasOpenedReturns { get; set; }
    }
}
