using Sollavo.Metadata;
using Sollavo.IntelliForms.ProfileImports.Attributes;
using Sollavo.IntelliForms.Forms;

namespace Sollavo.IntelliForms.ProfileImports.Metadata
{
    /// <summary>
    /// Business (entity) profile fields read from a converted SuperForms profile; each key's number
    /// is the field id that Maps/stfconversion.xml gives the field in the client XML.
    /// </summary>
    public class SuperFormsBusinessMetadata
    {
        [ProfileImportInfo(ProfileTypes.Form, "CompanyName", "Business Name", ProfileTypes.Corporation, null, 1, true)]
        public static readonly MetadataKey<string> NameKey = new MetadataKey<string>("SuperFormsBusiness_1");

        [ProfileImportInfo(ProfileTypes.Form, "CompanyAddress", "Address Line 1", ProfileTypes.Corporation, null, 2)]
        public static readonly MetadataKey<string> AddressLine1Key = new MetadataKey<string>("SuperFormsBusiness_2");

        /// <summary>
        /// Has no field of its own: the import joins it onto address line 1.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Form, "", "Address Line 2", ProfileTypes.Corporation, null, 3)]
        public static readonly MetadataKey<string> AddressLine2Key = new MetadataKey<string>("SuperFormsBusiness_3");

        [ProfileImportInfo(ProfileTypes.Form, "CompanyIDNum", "FEIN", ProfileTypes.Corporation, null, 4)]
        public static readonly MetadataKey<string> FeinKey = new MetadataKey<string>("SuperFormsBusiness_4");

        [ProfileImportInfo(ProfileTypes.Form, "CompanyDateInc", "Date Business Started", ProfileTypes.Corporation, null, 5)]
        public static readonly MetadataKey<string> DateStartedKey = new MetadataKey<string>("SuperFormsBusiness_5");

        [ProfileImportInfo(ProfileTypes.Form, "CompanyDecIDNum", "Decedent's SSN", ProfileTypes.Corporation, null, 6)]
        public static readonly MetadataKey<string> DecedentsSsnKey = new MetadataKey<string>("SuperFormsBusiness_6");

        [ProfileImportInfo(ProfileTypes.Form, "CompanyDateDeath", "Decedent's Date of Death", ProfileTypes.Corporation, null, 7)]
        public static readonly MetadataKey<string> DecedentsDateOfDeathKey = new MetadataKey<string>("SuperFormsBusiness_7");
    }
}
