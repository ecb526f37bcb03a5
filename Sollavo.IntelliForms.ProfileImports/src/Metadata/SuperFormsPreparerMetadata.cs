/*
 * Declares the metadata keys for a tax preparer's profile, following the same shape as the
 * individual taxpayer keys. Each string-typed static readonly key carries a ProfileImportInfo
 * attribute with a source field name, a label and a position.
 */
using Sollavo.Metadata;
using Sollavo.IntelliForms.ProfileImports.Attributes;
using Sollavo.IntelliForms.Forms;

namespace Sollavo.IntelliForms.ProfileImports.Metadata
{
    public class SuperFormsPreparerMetadata
    {
        /// <summary>
        /// Here the first attribute argument is ProfileTypes.Preparer, while the fourth is still
        /// ProfileTypes.IndividualTaxpayer. The positions run from 1 to 11 without gaps, with the
        /// firm name first.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepOffice", "Firm Name", ProfileTypes.IndividualTaxpayer, null, 1)]
        public static readonly MetadataKey<string> FirmNameKey = new MetadataKey<string>("SuperFormsPreparer_32");

        /// <summary>
        /// As in the individual keys, first name and last name are the only entries with the extra
        /// trailing true argument.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepFName", "First Name", ProfileTypes.IndividualTaxpayer, null, 2, true)]
        public static readonly MetadataKey<string> FirstNameKey = new MetadataKey<string>("SuperFormsPreparer_20");

        [ProfileImportInfo(ProfileTypes.Preparer, "PrepMName", "Middle Initial", ProfileTypes.IndividualTaxpayer, null, 3)]
        public static readonly MetadataKey<string> MiddleInitialKey = new MetadataKey<string>("SuperFormsPreparer_21");

        [ProfileImportInfo(ProfileTypes.Preparer, "PrepLName", "Last Name", ProfileTypes.IndividualTaxpayer, null, 4, true)]
        public static readonly MetadataKey<string> LastNameKey = new MetadataKey<string>("SuperFormsPreparer_22");

        /// <summary>
        /// The preparer address has a single street field with no apartment or second line,
        /// followed by city, state and zip at positions 6 to 8.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepStr", "Address", ProfileTypes.IndividualTaxpayer, null, 5)]
        public static readonly MetadataKey<string> AddressKey = new MetadataKey<string>("SuperFormsPreparer_2");

        [ProfileImportInfo(ProfileTypes.Preparer, "PrepCty", "City", ProfileTypes.IndividualTaxpayer, null, 6)]
        public static readonly MetadataKey<string> CityKey = new MetadataKey<string>("SuperFormsPreparer_25");

        [ProfileImportInfo(ProfileTypes.Preparer, "PrepSt", "State", ProfileTypes.IndividualTaxpayer, null, 7)]
        public static readonly MetadataKey<string> StateKey = new MetadataKey<string>("SuperFormsPreparer_26");

        [ProfileImportInfo(ProfileTypes.Preparer, "PrepZip", "Zip", ProfileTypes.IndividualTaxpayer, null, 8)]
        public static readonly MetadataKey<string> ZipKey = new MetadataKey<string>("SuperFormsPreparer_27");

        [ProfileImportInfo(ProfileTypes.Preparer, "PrepTel", "TelNo", ProfileTypes.IndividualTaxpayer, null, 9)]
        public static readonly MetadataKey<string> TelephoneKey = new MetadataKey<string>("SuperFormsPreparer_12");

        /// <summary>
        /// SelfEmployed is typed as string like every other key, so the flag is carried as text.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepSlf", "SelfEmployed", ProfileTypes.IndividualTaxpayer, null, 10)]
        public static readonly MetadataKey<string> SelfEmployedKey = new MetadataKey<string>("SuperFormsPreparer_10");

        /// <summary>
        /// Every key string here starts with SuperFormsPreparer_ and has a distinct suffix, so none
        /// matches another key in this class or any individual taxpayer key.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Preparer, "PrepID", "FEIN", ProfileTypes.IndividualTaxpayer, null, 11)]
        public static readonly MetadataKey<string> FeinKey = new MetadataKey<string>("SuperFormsPreparer_11");
    }
}
