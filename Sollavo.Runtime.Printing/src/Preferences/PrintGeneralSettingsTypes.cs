/*
 * Flag set of general print preferences, one bit each from 1 to 256. For example,
 * PrintWithoutZeros | AddPdfBookmarks is 257.
 */
namespace Sollavo.Runtime.Printing.Preferences
{
    using System;

    [Flags]
    public enum PrintGeneralSettingsTypes
    {
        None = 0,
        PrintWithoutZeros = 1,
        PrintWatermarkOnClientCopy = 1<<1,
        PrintSeparatorForCopies = 1<<2,
        AutomaticallyClosePrintManager = 1<<3,
        RememberPrintManagerSelections = 1<<4,
        AutoClosePrintProgress = 1<<5,
        MaskSensitiveInformationOnClientCopy = 1<<6,
        SuppressSsnWhenPrintingOrganizer = 1<<7,
        AddPdfBookmarks = 1<<8,
    }  
}
