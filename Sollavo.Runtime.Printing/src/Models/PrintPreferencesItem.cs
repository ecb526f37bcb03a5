/*
 * Holds print preferences as flag sets of PrintCopyTypes and answers per-copy questions by copy
 * name. Each ShouldPrint method maps the name to a PrintCopyTypes member by matching the
 * ToDescription string of every enum value, then tests that member against one flag set. The
 * Is...Supported methods and GetDefaultWatermark compare the name directly with the description of
 * Filing or Client. The constructor seeds every flag set and most boolean options, so a new
 * instance already gives usable answers.
 */
using System;
using System.Linq;
using Sollavo.Runtime.Printing.Preferences;

namespace Sollavo.Runtime.Printing.Models
{
    public class PrintPreferencesItem
    {
        public PrintCopyTypes DefaultCopiesToPrint { get; set; }

        public bool PrintWatermarkOnClientCopy { get; set; }

        public bool PrintSeparatorPagePerCopy { get; set; }

        public bool AutomaticallyCloseDialogOnPrint { get; set; }

        public bool RememberSelectionPacket { get; set; }

        public bool IsClientPortalFeatureOn { get; set; }

        public string ClientPortalDisabledMessage { get; set; }

        /// <summary>
        /// Defaults: Filing alone for default copies, client letter, cover sheets, voucher letter
        /// and federal attachments; Client and Preparer for worksheets; all three for statements;
        /// None for duplex. IsClientPortalFeatureOn and ClientPortalDisabledMessage stay false and
        /// null.
        /// </summary>
        public PrintPreferencesItem()
        {
            DefaultCopiesToPrint = PrintCopyTypes.Filing;
            PrintClientLetterForCopies = PrintCopyTypes.Filing;
            PrintCoverSheetsForCopies = PrintCopyTypes.Filing;
            PrintVoucherLetterForCopies = PrintCopyTypes.Filing;
            PrintWorksheetsForCopies = PrintCopyTypes.Client | PrintCopyTypes.Preparer;
            PrintStatementsForCopies = PrintCopyTypes.Filing | PrintCopyTypes.Client | PrintCopyTypes.Preparer;
            PrintFederalAttachmentsForCopies = PrintCopyTypes.Filing;
            PrintDuplexForCopies = PrintCopyTypes.None;

            PrintWatermarkOnClientCopy = true;
            PrintSeparatorPagePerCopy = false;
            AutomaticallyCloseDialogOnPrint = true;

            RememberSelectionPacket = true;
        }

        /// <summary>
        /// Collects every PrintCopyTypes value whose ToDescription string equals copyName under
        /// case-sensitive ordinal comparison; only exactly one match counts, so an unknown name or
        /// a description shared by two values yields false. Example: with the default
        /// DefaultCopiesToPrint of Filing, passing Filing's description matches one value and
        /// HasFlag returns true.
        /// </summary>
        public bool ShouldPrintCopyByDefault(string copyName)
        {
            var copyTypes = Enum.GetValues(typeof(PrintCopyTypes))
                .OfType<PrintCopyTypes>()
                .Where(copyType => copyType.ToDescription().Equals(copyName))
                .ToList();

            return (copyTypes.Count == 1) && (DefaultCopiesToPrint.HasFlag(copyTypes.First()));
        }

        public bool ShouldPrintVoucherLetterByDefault(string copyName)
        {
            var copyTypes = Enum.GetValues(typeof(PrintCopyTypes))
                .OfType<PrintCopyTypes>()
                .Where(copyType => copyType.ToDescription().Equals(copyName))
                .ToList();

            return (copyTypes.Count == 1) && (PrintVoucherLetterForCopies.HasFlag(copyTypes.First()));
        }

        public bool ShouldPrintClientLetterByDefault(string copyName)
        {
            var copyTypes = Enum.GetValues(typeof(PrintCopyTypes))
                .OfType<PrintCopyTypes>()
                .Where(copyType => copyType.ToDescription().Equals(copyName))
                .ToList();

            return (copyTypes.Count == 1) && (PrintClientLetterForCopies.HasFlag(copyTypes.First()));
        }

        public bool ShouldPrintCoverSheetsByDefault(string copyName)
        {
            var copyTypes = Enum.GetValues(typeof(PrintCopyTypes))
                .OfType<PrintCopyTypes>()
                .Where(copyType => copyType.ToDescription().Equals(copyName))
                .ToList();

            return (copyTypes.Count == 1) && (PrintCoverSheetsForCopies.HasFlag(copyTypes.First())); 
        }

        /// <summary>
        /// With the default Client | Preparer set, passing Client's or Preparer's description
        /// returns true.
        /// </summary>
        public bool ShouldPrintWorksheetsByDefault(string copyName)
        {
            var copyTypes = Enum.GetValues(typeof(PrintCopyTypes))
                .OfType<PrintCopyTypes>()
                .Where(copyType => copyType.ToDescription().Equals(copyName))
                .ToList();

            return (copyTypes.Count == 1) && PrintWorksheetsForCopies.HasFlag(copyTypes.First());            
        }

        /// <summary>
        /// Statements default to Filing | Client | Preparer, so any of those three descriptions
        /// returns true here.
        /// </summary>
        public bool ShouldPrintStatementsByDefault(string copyName)
        {
            var copyTypes = Enum.GetValues(typeof(PrintCopyTypes))
                .OfType<PrintCopyTypes>()
                .Where(copyType => copyType.ToDescription().Equals(copyName))
                .ToList();

            return (copyTypes.Count == 1) && PrintStatementsForCopies.HasFlag(copyTypes.First());  
        }

        public bool ShouldPrintFederalAttachmentsByDefault(string copyName)
        {
            var copyTypes = Enum.GetValues(typeof(PrintCopyTypes))
                .OfType<PrintCopyTypes>()
                .Where(copyType => copyType.ToDescription().Equals(copyName))
                .ToList();

            return (copyTypes.Count == 1) && PrintFederalAttachmentsForCopies.HasFlag(copyTypes.First());  
        }

        /// <summary>
        /// Same lookup tested against PrintDuplexForCopies; this is independent of
        /// IsDuplexingSupported, which looks only at the name.
        /// </summary>
        public bool ShoudPrintDuplexForCopy(string copyName)
        {
            var copyTypes = Enum.GetValues(typeof(PrintCopyTypes))
                .OfType<PrintCopyTypes>()
                .Where(copyType => copyType.ToDescription().Equals(copyName))
                .ToList();

            return (copyTypes.Count == 1) && PrintDuplexForCopies.HasFlag(copyTypes.First());
        }

        /// <summary>
        /// Only an exact, case-sensitive match on Client's description with
        /// PrintWatermarkOnClientCopy set returns the fixed text; any other name, or the flag
        /// cleared, gives an empty string. A null copyName throws because Equals is called on it.
        /// </summary>
        public string GetDefaultWatermark(string copyName)
        {
            return copyName.Equals(PrintCopyTypes.Client.ToDescription()) && (PrintWatermarkOnClientCopy)
                       ? "CLIENT COPY"
                       : string.Empty;
        }

        /// <summary>
        /// Returns false only for Filing's exact description, so an unrecognised name counts as
        /// supported; IsWatermarkSupported and IsStapleSupported apply the same rule, and all three
        /// throw on a null copyName.
        /// </summary>
        public bool IsDuplexingSupported(string copyName)
        {
            return !copyName.Equals(PrintCopyTypes.Filing.ToDescription());
        }

        public bool IsWatermarkSupported(string copyName)
        {
            return !copyName.Equals(PrintCopyTypes.Filing.ToDescription());
        }

        public bool IsStapleSupported(string copyName)
        {
            return !copyName.Equals(PrintCopyTypes.Filing.ToDescription());
        }


        /// <summary>
        /// Each flag set lists the copy types its category prints for; the ShouldPrint methods test
        /// one resolved copy type against it.
        /// </summary>
        public PrintCopyTypes PrintWorksheetsForCopies { get; set; }

        public PrintCopyTypes PrintStatementsForCopies { get; set; }

        public PrintCopyTypes PrintFederalAttachmentsForCopies { get; set; }

        public PrintCopyTypes PrintClientLetterForCopies { get; set; }
        public PrintCopyTypes PrintCoverSheetsForCopies { get; set; }
        public PrintCopyTypes PrintVoucherLetterForCopies { get; set; }

        public PrintCopyTypes PrintDuplexForCopies { get; set; }
    }
}
