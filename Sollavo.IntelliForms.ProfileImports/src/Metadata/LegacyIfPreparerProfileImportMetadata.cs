/*
 * Declares the column mapping for preparer profiles in the legacy layout, which is also the layout
 * used for preparer output: ExportProfilesPlugin passes this type to
 * MetadataImportHelper.GetHeaderAndCellsFields when it writes the "Preparer" section. Each key's
 * ProfileImportInfo attribute pairs a caption with a preparer field name. The key name is
 * "LegacyIfPreparer_" plus the caption with its spaces and hyphens removed, so "Preparer Check if
 * Self-Employed" gives LegacyIfPreparer_PreparerCheckifSelfEmployed. Besides the fields it shares
 * with the Dorlalia mapping, this class adds PrepSName, PrepID and PrepOffice.
 */
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.ProfileImports.Attributes;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports.Metadata
{
    /// <summary>
    /// The class has only static readonly keys and no instance state. The export plugin uses it
    /// only through typeof.
    /// </summary>
    public class LegacyIfPreparerProfileImportMetadata
    {
        /// <summary>
        /// As in the Dorlalia class, the attribute stands above #region and still applies to IdKey.
        /// This row's field name is empty, and it is the only row in either preparer mapping that
        /// passes -1 where all the others pass 0.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "", "pkID pkID", ProfileTypes.All, null, -1, false)]
        #region Preparer
        public static readonly MetadataKey<string> IdKey = new MetadataKey<string>("LegacyIfPreparer_pkIDpkID", string.Empty, true);
        #endregion Preparer
        #region NameMetadata
        /// <summary>
        /// In this class, only the first and last name rows pass true as the final flag. The middle
        /// initial and suffix rows pass false.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepFName", "Preparer First Name", ProfileTypes.All, null, 0, true)]
        public static readonly MetadataKey<string> FirstNameKey = new MetadataKey<string>("LegacyIfPreparer_PreparerFirstName", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepMName", "Preparer Middle Initial", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> MiddleInitialKey = new MetadataKey<string>("LegacyIfPreparer_PreparerMiddleInitial", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepLName", "Preparer Last Name", ProfileTypes.All, null, 0, true)]
        public static readonly MetadataKey<string> LastNameKey = new MetadataKey<string>("LegacyIfPreparer_PreparerLastName", string.Empty, true);
        /// <summary>
        /// No row in the Dorlalia mapping names PrepSName, so only this layout carries a suffix.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepSName", "Preparer Suffix", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> SuffixKey = new MetadataKey<string>("LegacyIfPreparer_PreparerSuffix", string.Empty, true);
        #endregion NameMetadata
        #region IdMetadata
        /// <summary>
        /// PrepID, captioned as the FEIN here, also has no counterpart in the Dorlalia mapping.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepID", "Preparer FEIN", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> FeinKey = new MetadataKey<string>("LegacyIfPreparer_PreparerFEIN", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepSSN", "Preparer SSN", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> SsnKey = new MetadataKey<string>("LegacyIfPreparer_PreparerSSN", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepPTin", "Preparer PTIN", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> PtinKey = new MetadataKey<string>("LegacyIfPreparer_PreparerPTIN", string.Empty, true);
        /// <summary>
        /// PrepSlf is the same field that Dorlalia fills from its SelfEmployed column. The hyphen
        /// in the caption is dropped from the key name.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepSlf", "Preparer Check if Self-Employed", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> SelfEmployedKey = new MetadataKey<string>("LegacyIfPreparer_PreparerCheckifSelfEmployed", string.Empty, true);
        #endregion IdMetadata
        #region AddressMetadata
        /// <summary>
        /// Firm address rows use the same source field names (PrepStr, PrepCty, PrepSt, PrepZip) as
        /// the matching rows in the Dorlalia mapping, so both formats fill the same preparer fields.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepOffice", "Firm Name", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> FirmNameKey = new MetadataKey<string>("LegacyIfPreparer_FirmName", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepStr", "Firm Address", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> FirmAddressKey = new MetadataKey<string>("LegacyIfPreparer_FirmAddress", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepCty", "Firm City", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> FirmCityKey = new MetadataKey<string>("LegacyIfPreparer_FirmCity", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepSt", "Firm State", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> FirmStateKey = new MetadataKey<string>("LegacyIfPreparer_FirmState", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepZip", "Firm ZIP Code", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> FirmZipKey = new MetadataKey<string>("LegacyIfPreparer_FirmZIPCode", string.Empty, true);
        #endregion AddressMetadata
        #region ContactMetadata
        /// <summary>
        /// These contact rows use firm captions but target the same PrepTel, PrepFax, PrepEmail and
        /// PrepCAF fields that Dorlalia fills from TelNo, Fax Number, Email and CAF Number.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepTel", "Firm Telephone Number", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> FirmTelephoneKey = new MetadataKey<string>("LegacyIfPreparer_FirmTelephoneNumber", string.Empty, true);
        /// <summary>
        /// The key name follows the caption word for word, which gives
        /// LegacyIfPreparer_FirmFirmFaxNumber.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepFax", "Firm Firm Fax Number", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> FirmFaxKey = new MetadataKey<string>("LegacyIfPreparer_FirmFirmFaxNumber", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepEmail", "Firm EMail Address", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> FirmEmailKey = new MetadataKey<string>("LegacyIfPreparer_FirmEMailAddress", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepCAF", "Firm PreparerCANumber", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> FirmCafKey = new MetadataKey<string>("LegacyIfPreparer_FirmPreparerCANumber", string.Empty, true);
        #endregion ContactMetadata
    }
}
