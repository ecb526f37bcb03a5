/*
 * Declares the persisted metadata keys for print preferences. Each key's attribute puts it in the
 * Print group and supplies an editor type and a default value. Every key except
 * ViewEditPrintPackets names an enum type as its IntrinsicType, and its default combines several
 * values with bitwise or.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Printing.UI;
using Sollavo.Runtime.Printing.Models;

namespace Sollavo.Runtime.Printing.Preferences
{
    public static class UserPrintingPreferences
    {
        /// <summary>
        /// PrintPreferences.PrintCellsWithoutZeros reads this key as an integer cast to
        /// PrintGeneralSettingsTypes, so the stored value must remain a combination of that enum's
        /// values. PrintWithoutZeros is not one of the named defaults.
        /// </summary>
        [Preference(Group = "Print", Caption = "General Settings", UIEditorType = typeof(GeneralSettingsPreferencesEditor),
            DefaultValue = PrintGeneralSettingsTypes.PrintWatermarkOnClientCopy | PrintGeneralSettingsTypes.AutomaticallyClosePrintManager |
                            PrintGeneralSettingsTypes.AutoClosePrintProgress | PrintGeneralSettingsTypes.SuppressSsnWhenPrintingOrganizer | PrintGeneralSettingsTypes.AddPdfBookmarks)]
        public static readonly MetadataKey GeneralSettings = new MetadataKey
        {
            Name = "GeneralSettings",
            PersistValue = true,
            IntrinsicType = typeof(PrintGeneralSettingsTypes)
        };
        
        /// <summary>
        /// The default copy selection covers worksheets, packets, statements and federal
        /// attachments, combining seven AllPrintCopyTypes values.
        /// </summary>
        [Preference(Group = "Print", Caption = "Default Print Copies ",
                    UIEditorType = typeof(DefaultPrintCopies),
                    DefaultValue = AllPrintCopyTypes.WorksheetsClient
                                   | AllPrintCopyTypes.WorksheetsPreparer
                                   | AllPrintCopyTypes.PacketsFiling
                                   | AllPrintCopyTypes.StatementsFiling
                                   | AllPrintCopyTypes.StatementsClient
                                   | AllPrintCopyTypes.StatementsPreparer
                                   | AllPrintCopyTypes.FederalAttachmentFiling)]
        public static readonly MetadataKey DefaultPrintCopiesPacket = new MetadataKey
        {
            Name = "DefaultPrintCopiesPacket",
            IntrinsicType = typeof(AllPrintCopyTypes),
            PersistValue = true
        };

        /// <summary>
        /// The only key in this class whose attribute has no Caption; its default selects three
        /// client letter types.
        /// </summary>
        [Preference(Group = "Print", UIEditorType = typeof(PrintLettersPreferences), 
                    DefaultValue = LetterTypes.ClientClientLetter | LetterTypes.ClientCoverSheets | LetterTypes.ClientVoucherLetter)]
        public static readonly MetadataKey PrintLettersOptions = new MetadataKey
        {
            Name = "PrintLettersOptions",
            IntrinsicType = typeof(LetterTypes),
            PersistValue = true
        };

        /// <summary>
        /// The default layout combines a Portrait value and a Left value of
        /// MailingSlipsLayoutTypes.
        /// </summary>
        [Preference(Group = "Print", Caption = "Mailing Slips", UIEditorType = typeof(MailingSlipsPreferencesEditor),
            DefaultValue = MailingSlipsLayoutTypes.Portrait | MailingSlipsLayoutTypes.Left)]
        public static readonly MetadataKey MailingSlips = new MetadataKey
        {
            Name = "MailingSlips",
            PersistValue = true,
            IntrinsicType = typeof(MailingSlipsLayoutTypes)
        };

        /// <summary>
        /// The only key that also sets AccessText; its default turns on all six listed report
        /// kinds.
        /// </summary>
        [Preference(
                Group = "Print",
                Caption = "Check Return Reports",
                AccessText = "Check Return Reports",
                UIEditorType = typeof(CheckReturnReportsPreferencesEditor),
                DefaultValue = ReturnReportsType.ReportErrors |
                               ReturnReportsType.ReportWarnings |
                               ReturnReportsType.ReportInformational |
                               ReturnReportsType.ReportEstimates |
                               ReturnReportsType.ReportOverrides |
                               ReturnReportsType.ReportFieldNotes)]
        public static readonly MetadataKey CheckReturnReports = new MetadataKey
        {
            Name = "CheckReturnReports",
            PersistValue = true,
            IntrinsicType = typeof(ReturnReportsType)
        };

        /// <summary>
        /// Has no IntrinsicType and a null default; the value is edited through the print packets
        /// dialog named as its editor type.
        /// </summary>
        [Preference(Group = "Print", Caption = "Print Packets", DefaultValue = null,
                    UIEditorType = typeof(ViewPrintPacketsDialog))]
        public static readonly MetadataKey ViewEditPrintPackets = new MetadataKey
                                                                      {
                                                                          Name = "ViewEditPrintPackets",
                                                                          PersistValue = true
                                                                      };
    }
}
