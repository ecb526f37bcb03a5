/*
 * Flag set of return report choices in which each member holds one bit, valued 1 to 128. For
 * example, ReportErrors | ReportWarnings is 6.
 */
namespace Sollavo.Runtime.Printing.Models
{
    using System;

    [Flags]
    public enum ReturnReportsType
    {
        None = 0,
        SkipReportsIfNoErrors    = 0b0000001,
        ReportErrors             = 0b0000010,
        ReportWarnings           = 0b0000100,
        ReportInformational      = 0b0001000,
        ReportEFile              = 0b0010000,
        ReportEstimates          = 0b0100000,
        ReportOverrides          = 0b1000000,
        ReportFieldNotes         = 0b10000000
    }
}
