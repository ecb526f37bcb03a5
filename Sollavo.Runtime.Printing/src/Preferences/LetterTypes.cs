/*
 * Flag set of nine letter and cover-sheet choices, three for each copy (filing, client, preparer),
 * using bits 0 to 8, so all set gives 511.
 */
namespace Sollavo.Runtime.Printing.Preferences
{
    using System;

    [Flags]
    public enum LetterTypes
    {
        None = 0,
        FilingClientLetter = 1,
        FilingCoverSheets = 1 << 1,
        FilingVoucherLetter = 1 << 2,
        ClientClientLetter = 1 << 3,
        ClientCoverSheets = 1 << 4,
        ClientVoucherLetter = 1 << 5,
        PreparerClientLetter = 1 << 6,
        PreparerCoverSheets = 1 << 7,
        PreparerVoucherLetter = 1 << 8,
    }     
}
