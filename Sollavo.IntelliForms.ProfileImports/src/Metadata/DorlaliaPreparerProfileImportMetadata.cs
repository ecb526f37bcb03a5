/*
 * Declares the column mapping for preparer profiles read from the Dorlalia format. Each public
 * static MetadataKey<string> names one value, and its ProfileImportInfo attribute pairs a column
 * caption with a preparer field name such as PrepStr or PrepTel. Every key is built with
 * string.Empty and true as its other arguments. Each key is named "DorlaliaPreparer_" plus the
 * caption with its spaces removed, so "Fax Number" becomes DorlaliaPreparer_FaxNumber. Most field
 * names here also appear in LegacyIfPreparerProfileImportMetadata, so both formats feed the same
 * preparer fields.
 */
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.ProfileImports.Attributes;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports.Metadata
{
    /// <summary>
    /// Column mappings for preparer profiles read from the Dorlalia format, keyed by that program's own
    /// column captions.
    /// </summary>
    public class DorlaliaPreparerProfileImportMetadata
    {
        /// <summary>
        /// The attribute stands above #region, but the compiler ignores region directives, so it
        /// still applies to IdKey. This row, NameKey, AlternateIdKey and StateIdKey are the four
        /// rows in this class whose field name is empty.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "", "Preparer", ProfileTypes.All, null, 0, false)]
        #region Preparer
        public static readonly MetadataKey<string> IdKey = new MetadataKey<string>("DorlaliaPreparer_Preparer", string.Empty, true);
        #endregion Preparer
        #region NameMetadata
        /// <summary>
        /// This is the only row in this class whose final attribute flag is true. The split name
        /// columns, PrepFName, PrepMName and PrepLName, are mapped further down under
        /// OtherMetadata.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "", "Preparer Name", ProfileTypes.All, null, 0, true)]
        public static readonly MetadataKey<string> NameKey = new MetadataKey<string>("DorlaliaPreparer_PreparerName", string.Empty, true);
        #endregion NameMetadata
        #region AddressMetadata
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepStr", "Address", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> AddressKey = new MetadataKey<string>("DorlaliaPreparer_Address", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "", "Alternate ID", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> AlternateIdKey = new MetadataKey<string>("DorlaliaPreparer_AlternateID", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepCty", "City", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> CityKey = new MetadataKey<string>("DorlaliaPreparer_City", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepSt", "State", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> StateKey = new MetadataKey<string>("DorlaliaPreparer_State", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepZip", "Zip", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> ZipKey = new MetadataKey<string>("DorlaliaPreparer_Zip", string.Empty, true);
        #endregion AddressMetadata
        #region ContactMetadata
        /// <summary>
        /// PrepTel and PrepEmail are the same fields that the legacy mapping fills from its firm
        /// telephone and firm e-mail columns.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepTel", "TelNo", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> TelephoneKey = new MetadataKey<string>("DorlaliaPreparer_TelNo", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepEmail", "Email", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> EmailKey = new MetadataKey<string>("DorlaliaPreparer_Email", string.Empty, true);
        #endregion ContactMetadata
        #region IdMetadata
        /// <summary>
        /// PrepSSN is shared with the legacy "Preparer SSN" column. The StateID row below has an
        /// empty field name.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepSSN", "SSN", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> SsnKey = new MetadataKey<string>("DorlaliaPreparer_SSN", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "", "StateID", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> StateIdKey = new MetadataKey<string>("DorlaliaPreparer_StateID", string.Empty, true);
        /// <summary>
        /// The Dorlalia PreparerID column fills PrepPTin, the same field the legacy PTIN column fills.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepPTin", "PreparerID", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> PreparerIdKey = new MetadataKey<string>("DorlaliaPreparer_PreparerID", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepSlf", "SelfEmployed", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> SelfEmployedKey = new MetadataKey<string>("DorlaliaPreparer_SelfEmployed", string.Empty, true);
        #endregion IdMetadata
        #region OtherMetadata
        /// <summary>
        /// PrepFax and PrepCAF are the fields that the legacy mapping fills from firm-captioned
        /// columns under its ContactMetadata region.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepFax", "Fax Number", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> FaxKey = new MetadataKey<string>("DorlaliaPreparer_FaxNumber", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepCAF", "CAF Number", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> CafNumberKey = new MetadataKey<string>("DorlaliaPreparer_CAFNumber", string.Empty, true);
        /// <summary>
        /// These three captions and field names match the legacy mapping's name rows exactly, and
        /// only the key prefix differs: DorlaliaPreparer_PreparerFirstName here,
        /// LegacyIfPreparer_PreparerFirstName there. Here all three pass false as the final flag,
        /// while the legacy first and last name rows pass true.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepFName", "Preparer First Name", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> FirstNameKey = new MetadataKey<string>("DorlaliaPreparer_PreparerFirstName", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepMName", "Preparer Middle Initial", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> MiddleInitialKey = new MetadataKey<string>("DorlaliaPreparer_PreparerMiddleInitial", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepLName", "Preparer Last Name", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> LastNameKey = new MetadataKey<string>("DorlaliaPreparer_PreparerLastName", string.Empty, true);
        #endregion OtherMetadata
    }
}
