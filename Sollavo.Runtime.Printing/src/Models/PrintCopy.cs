/*
 * Numbers the kinds of printed copy from 0 to 5, each with a Description for display.
 */
namespace Sollavo.Runtime.Printing.Models
{
    using System.ComponentModel;

    public enum PrintCopy
    {
        [Description("Filing Copy")]
        Filing = 0,
        [Description("Preparer Copy")]
        Preparer = 1,
        /// <summary>
        /// Displayed as Client Copy although the member is named Customer.
        /// </summary>
        [Description("Client Copy")]
        Customer = 2,
        [Description("Custom Copy")]
        Custom = 3,
        [Description("Record Copy")]
        Record = 4,
        [Description("Continuation")]
        Continuation = 5,
    }
}
