/*
 * Translates combined flag enums into PrintCopyTypes sets, one extension method per document
 * category. AllPrintCopyTypes packs the selected copies for worksheets, packets, statements,
 * federal attachments and duplex into one value, and LetterTypes does the same for client letters,
 * cover sheets and voucher letters. Each method tests only its own category's flags and ORs the
 * matching Filing, Client, Preparer or Custom bit into a result that starts at None. The methods
 * share no state and can be called in any order on the same value.
 */
namespace Sollavo.Runtime.Printing.Preferences
{
    /// <summary>
    /// Example: for WorksheetsClient | PacketsFiling | PacketsCustom, GetWorksheetCopies returns
    /// Client, GetPacketCopies returns Filing | Custom and GetStatementCopies returns None, because
    /// the flags of other categories are ignored.
    /// </summary>
    public static class AllPrintCopyTypesExtensions
    {
        public static PrintCopyTypes GetWorksheetCopies(this AllPrintCopyTypes allCopies)
        {
            // Starting from None means a value holding none of this category's flags yields None;
            // each later test is independent, so several copies can be combined in one result.
            PrintCopyTypes copies = PrintCopyTypes.None;
            if (allCopies.HasFlag(AllPrintCopyTypes.WorksheetsFiling))
            {
                copies |= PrintCopyTypes.Filing;
            }
            if (allCopies.HasFlag(AllPrintCopyTypes.WorksheetsClient))
            {
                copies |= PrintCopyTypes.Client;
            }
            if (allCopies.HasFlag(AllPrintCopyTypes.WorksheetsPreparer))
            {
                copies |= PrintCopyTypes.Preparer;
            }
            return copies;
        }
        /// <summary>
        /// Packets are the only AllPrintCopyTypes category here that reads both a Filing and a
        /// Custom flag.
        /// </summary>
        public static PrintCopyTypes GetPacketCopies(this AllPrintCopyTypes allCopies)
        {
            PrintCopyTypes copies = PrintCopyTypes.None;
            if (allCopies.HasFlag(AllPrintCopyTypes.PacketsFiling))
            {
                copies |= PrintCopyTypes.Filing;
            }
            if (allCopies.HasFlag(AllPrintCopyTypes.PacketsClient))
            {
                copies |= PrintCopyTypes.Client;
            }
            if (allCopies.HasFlag(AllPrintCopyTypes.PacketsPreparer))
            {
                copies |= PrintCopyTypes.Preparer;
            }
            if (allCopies.HasFlag(AllPrintCopyTypes.PacketsCustom))
            {
                copies |= PrintCopyTypes.Custom;
            }
            return copies;
        }
        public static PrintCopyTypes GetStatementCopies(this AllPrintCopyTypes allCopies)
        {
            PrintCopyTypes copies = PrintCopyTypes.None;
            if (allCopies.HasFlag(AllPrintCopyTypes.StatementsFiling))
            {
                copies |= PrintCopyTypes.Filing;
            }
            if (allCopies.HasFlag(AllPrintCopyTypes.StatementsClient))
            {
                copies |= PrintCopyTypes.Client;
            }
            if (allCopies.HasFlag(AllPrintCopyTypes.StatementsPreparer))
            {
                copies |= PrintCopyTypes.Preparer;
            }
            return copies;
        }
        /// <summary>
        /// Federal attachments follow the same three-flag pattern as worksheets and statements,
        /// with no Custom copy.
        /// </summary>
        public static PrintCopyTypes GetFederalAttachmentCopies(this AllPrintCopyTypes allCopies)
        {
            PrintCopyTypes copies = PrintCopyTypes.None;
            if (allCopies.HasFlag(AllPrintCopyTypes.FederalAttachmentFiling))
            {
                copies |= PrintCopyTypes.Filing;
            }
            if (allCopies.HasFlag(AllPrintCopyTypes.FederalAttachmentClient))
            {
                copies |= PrintCopyTypes.Client;
            }
            if (allCopies.HasFlag(AllPrintCopyTypes.FederalAttachmentPreparer))
            {
                copies |= PrintCopyTypes.Preparer;
            }
            return copies;
        }
        /// <summary>
        /// Duplex reads the Client, Custom and Preparer flags only; no branch here adds Filing to
        /// the result.
        /// </summary>
        public static PrintCopyTypes GetDuplexCopies(this AllPrintCopyTypes allCopies)
        {
            PrintCopyTypes copies = PrintCopyTypes.None;
            if (allCopies.HasFlag(AllPrintCopyTypes.DuplexClient))
            {
                copies |= PrintCopyTypes.Client;
            }
            if (allCopies.HasFlag(AllPrintCopyTypes.DuplexCustom))
            {
                copies |= PrintCopyTypes.Custom;
            }
            if (allCopies.HasFlag(AllPrintCopyTypes.DuplexPreparer))
            {
                copies |= PrintCopyTypes.Preparer;
            }
            return copies;
        }
    }

    /// <summary>
    /// Applies the same mapping to LetterTypes: each letter kind has its own Filing, Client and
    /// Preparer flag, and each method returns only the bits of its own kind.
    /// </summary>
    public static class LetterTypesExtensions
    {
        public static PrintCopyTypes GetClientLetterCopies(this LetterTypes letterTypes)
        {
            PrintCopyTypes copies = PrintCopyTypes.None;
            if (letterTypes.HasFlag(LetterTypes.FilingClientLetter))
            {
                copies |= PrintCopyTypes.Filing;
            }
            if (letterTypes.HasFlag(LetterTypes.ClientClientLetter))
            {
                copies |= PrintCopyTypes.Client;
            }
            if (letterTypes.HasFlag(LetterTypes.PreparerClientLetter))
            {
                copies |= PrintCopyTypes.Preparer;
            }
            return copies;
        }
        public static PrintCopyTypes GetCoverSheetsCopies(this LetterTypes letterTypes)
        {
            PrintCopyTypes copies = PrintCopyTypes.None;
            if (letterTypes.HasFlag(LetterTypes.FilingCoverSheets))
            {
                copies |= PrintCopyTypes.Filing;
            }
            if (letterTypes.HasFlag(LetterTypes.ClientCoverSheets))
            {
                copies |= PrintCopyTypes.Client;
            }
            if (letterTypes.HasFlag(LetterTypes.PreparerCoverSheets))
            {
                copies |= PrintCopyTypes.Preparer;
            }
            return copies;
        }
        /// <summary>
        /// For FilingVoucherLetter | ClientClientLetter this returns Filing, while
        /// GetClientLetterCopies on the same value returns Client.
        /// </summary>
        public static PrintCopyTypes GetVoucherLetterCopies(this LetterTypes letterTypes)
        {
            PrintCopyTypes copies = PrintCopyTypes.None;
            if (letterTypes.HasFlag(LetterTypes.FilingVoucherLetter))
            {
                copies |= PrintCopyTypes.Filing;
            }
            if (letterTypes.HasFlag(LetterTypes.ClientVoucherLetter))
            {
                copies |= PrintCopyTypes.Client;
            }
            if (letterTypes.HasFlag(LetterTypes.PreparerVoucherLetter))
            {
                copies |= PrintCopyTypes.Preparer;
            }
            return copies;
        }
    }
}
