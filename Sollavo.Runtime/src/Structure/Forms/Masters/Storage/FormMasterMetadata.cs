/*
 * Defines a fixed catalogue of MetadataKey instances that describe a form master. Each one is a
 * static readonly field whose Name comes from a matching string constant in the lower region.
 * Every key declares string as its IntrinsicType, so callers reading or writing these values deal
 * in strings even where a value looks numeric or yes/no. Every key sets PersistValue to true
 * except Watermark and ApprovalVersion. The names are compile-time constants, so the keys can
 * refer to names declared further down without any static initialization order problem.
 */
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    /// <summary>
    /// The class has no instance members, so the keys are reached as FormMasterMetadata.Year and so
    /// on rather than through an object.
    /// </summary>
    public sealed class FormMasterMetadata
    {
        #region Properties

        /// <summary>
        /// Each key is created once, by the static field initializers before the class is first
        /// used, and the field is readonly, so callers always get the same MetadataKey object for a
        /// given field. Adding a key means adding a field here and a name constant below and
        /// pairing them by hand.
        /// </summary>
        public static readonly MetadataKey Year = new MetadataKey() { Name = YearName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey MasterName = new MetadataKey() { Name = MasterNameName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey DataVer = new MetadataKey() { Name = DataVerName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey TableName = new MetadataKey() { Name = TableNameName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey Period = new MetadataKey() { Name = PeriodName, IntrinsicType = typeof(string), PersistValue = true };
        /// <summary>
        /// The checksum, version and revision keys, such as this one and those that follow, still
        /// carry strings, so any numeric comparison of their values has to parse them first.
        /// </summary>
        public static readonly MetadataKey SzpCheckSum = new MetadataKey() { Name = SzpCheckSumName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey OriginalVer = new MetadataKey() { Name = OriginalVerName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey LatestRev = new MetadataKey() { Name = LatestRevName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey RevCheckSum = new MetadataKey() { Name = RevCheckSumName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey Set = new MetadataKey() { Name = SetName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey Approved = new MetadataKey() { Name = ApprovedName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey Flag = new MetadataKey() { Name = FlagName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey PdfVer = new MetadataKey() { Name = PdfVerName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey InsCheckSum = new MetadataKey() { Name = InsCheckSumName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey HasInstruction = new MetadataKey() { Name = HasInstructionName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey CoreForm = new MetadataKey() { Name = CoreFormName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey FormVer = new MetadataKey() { Name = FormVerName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey MainForm = new MetadataKey() { Name = MainFormName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey RecordType = new MetadataKey() { Name = RecordTypeName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey Alert = new MetadataKey() { Name = AlertName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey FormDataVer = new MetadataKey() { Name = FormDataVerName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey FormDataChkSum = new MetadataKey() { Name = FormDataChkSumName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey FormVerEFMin = new MetadataKey() { Name = FormVerEFMinName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey PrintSequence = new MetadataKey() { Name = PrintSequenceName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey MenuName = new MetadataKey() { Name = MenuNameName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey FormName = new MetadataKey() { Name = FormNameName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey FormGroup = new MetadataKey() { Name = FormGroupName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey FormDescription = new MetadataKey() { Name = FormDescriptionName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey TabOrder = new MetadataKey() { Name = TabOrderName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey FormType = new MetadataKey() { Name = FormTypeName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey Jurisdiction = new MetadataKey() { Name = JurisdictionName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey PrintPrepCopy = new MetadataKey() { Name = PrintPrepCopyName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey PrintCustCopy = new MetadataKey() { Name = PrintCustCopyName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey PrintFilingCopy = new MetadataKey() { Name = PrintFilingCopyName, IntrinsicType = typeof(string), PersistValue = true };
        /// <summary>
        /// The field name and the stored name differ here: the key is named FormMaster.SheetCounts,
        /// without Form before SheetCounts, so a lookup by string must use that value, not the
        /// field name.
        /// </summary>
        public static readonly MetadataKey FormSheetCounts = new MetadataKey() { Name = FormSheetCountsName, IntrinsicType = typeof(string), PersistValue = true };
        /// <summary>
        /// This key is likewise stored under FormMaster.PrintClientDoc rather than a name built
        /// from the field, so a text search for the field name will not find stored entries.
        /// </summary>
        public static readonly MetadataKey FormIsClientDocument = new MetadataKey() { Name = FormIsClientDocumentName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey ChildOf = new MetadataKey() { Name = ChildOfName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey PrintDuplex = new MetadataKey() { Name = PrintDuplexName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey Prevent2DFormDup = new MetadataKey() { Name = Prevent2DFormDupName, IntrinsicType = typeof(string), PersistValue = true };
        /// <summary>
        /// Watermark and the key after it are the only keys with PersistValue false, and every
        /// other key in the class sets it to true. A new key copied from a neighbour therefore gets
        /// whichever value that neighbour has unless it is changed.
        /// </summary>
        public static readonly MetadataKey Watermark = new MetadataKey() { Name = WatermarkName, IntrinsicType = typeof(string), PersistValue = false };
        public static readonly MetadataKey ApprovalVersion = new MetadataKey() { Name = ApprovalVersionName, IntrinsicType = typeof(string), PersistValue = false };

        /// <summary>
        /// The keys from here to Residency follow the same pattern with PersistValue true. Their
        /// stored names all end in ver, apart from the one for Residency.
        /// </summary>
        public static readonly MetadataKey EFile1040Mef = new MetadataKey() { Name = EFile1040MefName, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey EFile1120 = new MetadataKey() { Name = EFile1120Name, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey EFile1065 = new MetadataKey() { Name = EFile1065Name, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey EFile1041 = new MetadataKey() { Name = EFile1041Name, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey EFile990 = new MetadataKey() { Name = EFile990Name, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey EFile940941 = new MetadataKey() { Name = EFile940941Name, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey EFileW21099 = new MetadataKey() { Name = EFileW21099Name, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey EFile5500 = new MetadataKey() { Name = EFile5500Name, IntrinsicType = typeof(string), PersistValue = true };
        public static readonly MetadataKey EFileOther = new MetadataKey() { Name = EFileOtherName, IntrinsicType = typeof(string), PersistValue = true };
        /// <summary>
        /// Residency is the last key. Its name constant is one of the public ones, so outside code
        /// can compare against the raw string as well as use the key.
        /// </summary>
        public static readonly MetadataKey Residency = new MetadataKey() { Name = ResidencyName, IntrinsicType = typeof(string), PersistValue = true };
        #endregion

        #region Name Constants
        /// <summary>
        /// The name constants are the strings that identify each key. Every one starts with
        /// FormMaster. and each value in this region is distinct; two keys given the same string
        /// would be indistinguishable by Name. These first constants are private, so outside code
        /// reaches them only through the Name of the matching key.
        /// </summary>
        private const string YearName = "FormMaster.Year";
        private const string MasterNameName = "FormMaster.MasterName";
        private const string DataVerName = "FormMaster.DataVer";
        private const string TableNameName = "FormMaster.TableName";
        private const string PeriodName = "FormMaster.Period";
        private const string SzpCheckSumName = "FormMaster.SzpCheckSum";
        private const string OriginalVerName = "FormMaster.OriginalVer";
        private const string LatestRevName = "FormMaster.LatestRev";
        private const string RevCheckSumName = "FormMaster.RevCheckSum";
        private const string SetName = "FormMaster.Set";
        private const string ApprovedName = "FormMaster.Approved";
        private const string FlagName = "FormMaster.Flag";
        private const string PdfVerName = "FormMaster.PdfVer";
        private const string InsCheckSumName = "FormMaster.InsCheckSum";
        private const string HasInstructionName = "FormMaster.HasInstruction";
        private const string CoreFormName = "FormMaster.CoreForm";
        private const string FormVerName = "FormMaster.FormVer";
        private const string MainFormName = "FormMaster.MainForm";
        private const string RecordTypeName = "FormMaster.RecordType";
        private const string AlertName = "FormMaster.Alert";
        private const string FormDataVerName = "FormMaster.FormDataVer";
        private const string FormDataChkSumName = "FormMaster.FormDataChkSum";
        private const string FormVerEFMinName = "FormMaster.FormVerEFMin";
        private const string PrintSequenceName = "FormMaster.PrintSequence";
        private const string MenuNameName = "FormMaster.MenuName";
        private const string FormNameName = "FormMaster.FormName";
        private const string FormGroupName = "FormMaster.FormGroup";
        private const string FormDescriptionName = "FormMaster.FormDescription";
        private const string TabOrderName = "FormMaster.TabOrder";
        private const string FormTypeName = "FormMaster.FormType";
        private const string JurisdictionName = "FormMaster.Jurisdiction";
        private const string PrintPrepCopyName = "FormMaster.PrintPrepCopy";
        private const string PrintCustCopyName = "FormMaster.PrintCustCopy";
        private const string PrintFilingCopyName = "FormMaster.PrintFilingCopy";
        /// <summary>
        /// The value drops the Form that the constant's own name carries; see the SheetCounts key
        /// above.
        /// </summary>
        private const string FormSheetCountsName = "FormMaster.SheetCounts";
        /// <summary>
        /// The value uses PrintClientDoc, which does not follow from the constant's name.
        /// </summary>
        private const string FormIsClientDocumentName = "FormMaster.PrintClientDoc";
        private const string ChildOfName = "FormMaster.ChildOf";
        private const string PrintDuplexName = "FormMaster.PrintDuplex";
        private const string Prevent2DFormDupName = "FormMaster.Prevent2DFormDup";
        private const string WatermarkName = "FormMaster.Watermark";
        private const string ApprovalVersionName = "FormMaster.ApprovalVersion";

        /// <summary>
        /// The stored spelling is Efile, not EFile as in the field names, and this one carries MEF
        /// in capitals, so string comparisons must match this exact casing unless the comparer
        /// ignores case.
        /// </summary>
        private const string EFile1040MefName = "FormMaster.Efile1040MEFver";
        private const string EFile1120Name = "FormMaster.Efile1120ver";
        private const string EFile1065Name = "FormMaster.Efile1065ver";
        private const string EFile1041Name = "FormMaster.Efile1041ver";
        /// <summary>
        /// From here on the constants are public, unlike those above, so other code can use them
        /// wherever a constant is required, such as switch labels or attribute arguments. The
        /// parentheses around each value have no effect on the constant.
        /// </summary>
        public const string EFile990Name = ("FormMaster.Efile990ver");
        public const string EFile940941Name = ("FormMaster.Efile940941ver");
        public const string EFileW21099Name = ("FormMaster.EfileW21099ver");
        public const string EFile5500Name = ("FormMaster.Efile5500ver");
        public const string EFileOtherName = ("FormMaster.EfileOtherver");
        public const string ResidencyName = ("FormMaster.Residency");
        #endregion
    }
}
