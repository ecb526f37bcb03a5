/*
 * Flag set of the four copy kinds, one bit each from 1 to 8, with Description labels for display.
 */
namespace Sollavo.Runtime.Printing.Preferences
{
    using System;
    using System.ComponentModel;
    
    [Flags]
    public enum PrintCopyTypes
    {
        /// <summary>
        /// Front shares the value 0 with None, so the two compare equal, and HasFlag(None) or
        /// HasFlag(Front) is true for every value.
        /// </summary>
        None                                     = 0,
        // The print dialog's front page, which is no copy of its own.
        Front                                    = None,
        [Description("Filing Copy")]
        Filing                                   = 0b0000000_00000001,
        [Description("Client Copy")]
        Client                                   = 0b0000000_00000010,
        [Description("Preparer Copy")]
        Preparer                                 = 0b0000000_00000100,
        [Description("Custom Copy")]
        Custom                                   = 0b0000000_00001000,                               
    }
}
