/*
 * Declares the fixed set of metadata keys for an individual taxpayer's profile fields. Each key is
 * a string-typed, static readonly MetadataKey paired, through a ProfileImportInfo attribute, with
 * a source field name, a display label and a position. The class holds no logic: the keys serve as
 * identity values read through these fields. The attribute data can only be reached by reflecting
 * over the fields.
 */
using Sollavo.IntelliForms.ProfileImports.Attributes;
using Sollavo.Metadata;
using Sollavo.IntelliForms.Forms;

namespace Sollavo.IntelliForms.ProfileImports.Metadata
{
    /// <summary>
    /// Every member is a static readonly field, set once during type initialization, so each key
    /// object is a single shared instance for the whole process.
    /// </summary>
    public class SuperFormsIndividualMetadata
    {
        /// <summary>
        /// Every attribute in this class passes ProfileTypes.Form first,
        /// ProfileTypes.IndividualTaxpayer fourth, null fifth and then a position. The positions
        /// run from 1 to 34 with no gap or repeat. First name and last name are the only two
        /// entries with an extra trailing true argument.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Form, "IndFFName", "First Name", ProfileTypes.IndividualTaxpayer, null, 1, true)]
        public static readonly MetadataKey<string> FirstNameKey = new MetadataKey<string>("SuperFormsIndividual_23");

        [ProfileImportInfo(ProfileTypes.Form, "IndFMName", "Middle Initial", ProfileTypes.IndividualTaxpayer, null, 2)]
        public static readonly MetadataKey<string> MiddleInitialKey = new MetadataKey<string>("SuperFormsIndividual_24");

        [ProfileImportInfo(ProfileTypes.Form, "IndFLName", "Last Name", ProfileTypes.IndividualTaxpayer, null, 3, true)]
        public static readonly MetadataKey<string> LastNameKey = new MetadataKey<string>("SuperFormsIndividual_25");

        [ProfileImportInfo(ProfileTypes.Form, "IndFLSName", "Suffix", ProfileTypes.IndividualTaxpayer, null, 4)]
        public static readonly MetadataKey<string> SuffixKey = new MetadataKey<string>("SuperFormsIndividual_26");

        /// <summary>
        /// SSN sits at position 5 but uses suffix 4, another case where position and key suffix
        /// diverge.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Form, "IndFrIDNum", "SSN", ProfileTypes.IndividualTaxpayer, null, 5)]
        public static readonly MetadataKey<string> SsnKey = new MetadataKey<string>("SuperFormsIndividual_4");

        /// <summary>
        /// Positions 6 to 12 cover the taxpayer's address block, running from street and apartment
        /// through city, state and zip to county and school district code.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Form, "IndStreet", "Address", ProfileTypes.IndividualTaxpayer, null, 6)]
        public static readonly MetadataKey<string> AddressKey = new MetadataKey<string>("SuperFormsIndividual_2");

        [ProfileImportInfo(ProfileTypes.Form, "IndAptNum", "Apartment Number", ProfileTypes.IndividualTaxpayer, null, 7)]
        public static readonly MetadataKey<string> ApartmentNumberKey = new MetadataKey<string>("SuperFormsIndividual_3");

        [ProfileImportInfo(ProfileTypes.Form, "IndCity", "City", ProfileTypes.IndividualTaxpayer, null, 8)]
        public static readonly MetadataKey<string> CityKey = new MetadataKey<string>("SuperFormsIndividual_27");

        [ProfileImportInfo(ProfileTypes.Form, "IndState", "State", ProfileTypes.IndividualTaxpayer, null, 9)]
        public static readonly MetadataKey<string> StateKey = new MetadataKey<string>("SuperFormsIndividual_29");

        [ProfileImportInfo(ProfileTypes.Form, "IndZip", "Zip Code", ProfileTypes.IndividualTaxpayer, null, 10)]
        public static readonly MetadataKey<string> ZipKey = new MetadataKey<string>("SuperFormsIndividual_30");

        [ProfileImportInfo(ProfileTypes.Form, "IndCountyName", "County Name", ProfileTypes.IndividualTaxpayer, null, 11)]
        public static readonly MetadataKey<string> CountyNameKey = new MetadataKey<string>("SuperFormsIndividual_5");

        [ProfileImportInfo(ProfileTypes.Form, "IndSchDistCode", "School District Code", ProfileTypes.IndividualTaxpayer, null, 12)]
        public static readonly MetadataKey<string> SchoolDistrictCodeKey = new MetadataKey<string>("SuperFormsIndividual_6");

        /// <summary>
        /// Positions 13 to 15 hold the taxpayer's occupation and contact details, ahead of the
        /// checkbox-style fields.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Form, "IndFilerOccup", "Occupation", ProfileTypes.IndividualTaxpayer, null, 13)]
        public static readonly MetadataKey<string> OccupationKey = new MetadataKey<string>("SuperFormsIndividual_7");

        [ProfileImportInfo(ProfileTypes.Form, "IndPhoneDay", "Daytime Telephone", ProfileTypes.IndividualTaxpayer, null, 14)]
        public static readonly MetadataKey<string> DaytimeTelephoneKey = new MetadataKey<string>("SuperFormsIndividual_8");

        [ProfileImportInfo(ProfileTypes.Form, "IndEMailFr", "Email Address", ProfileTypes.IndividualTaxpayer, null, 15)]
        public static readonly MetadataKey<string> EmailKey = new MetadataKey<string>("SuperFormsIndividual_9");

        /// <summary>
        /// The age and blind flags are typed as string rather than bool, so the value is kept as
        /// whatever text the source field supplies.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Form, "IndYou65Box", "Age 65 or Older", ProfileTypes.IndividualTaxpayer, null, 16)]
        public static readonly MetadataKey<string> Age65OrOlderKey = new MetadataKey<string>("SuperFormsIndividual_10");

        [ProfileImportInfo(ProfileTypes.Form, "IndYouBlindBox", "Blind", ProfileTypes.IndividualTaxpayer, null, 17)]
        public static readonly MetadataKey<string> BlindKey = new MetadataKey<string>("SuperFormsIndividual_11");

        /// <summary>
        /// Positions 18 to 26 repeat the taxpayer's name, SSN, occupation, phone and checkbox
        /// fields for the spouse. There are no spouse address, email, county or school district
        /// entries.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Form, "IndSFName", "Spouse First Name", ProfileTypes.IndividualTaxpayer, null, 18)]
        public static readonly MetadataKey<string> SpouseFirstNameKey = new MetadataKey<string>("SuperFormsIndividual_31");

        [ProfileImportInfo(ProfileTypes.Form, "IndSMName", "Spouse Middle Initial", ProfileTypes.IndividualTaxpayer, null, 19)]
        public static readonly MetadataKey<string> SpouseMiddleInitialKey = new MetadataKey<string>("SuperFormsIndividual_32");

        [ProfileImportInfo(ProfileTypes.Form, "IndSLName", "Spouse Last Name", ProfileTypes.IndividualTaxpayer, null, 20)]
        public static readonly MetadataKey<string> SpouseLastNameKey = new MetadataKey<string>("SuperFormsIndividual_34");

        [ProfileImportInfo(ProfileTypes.Form, "IndSLSName", "Spouse Suffix", ProfileTypes.IndividualTaxpayer, null, 21)]
        public static readonly MetadataKey<string> SpouseSuffixKey = new MetadataKey<string>("SuperFormsIndividual_35");

        [ProfileImportInfo(ProfileTypes.Form, "IndSpIDNum", "Spouse SSN", ProfileTypes.IndividualTaxpayer, null, 22)]
        public static readonly MetadataKey<string> SpouseSsnKey = new MetadataKey<string>("SuperFormsIndividual_12");

        [ProfileImportInfo(ProfileTypes.Form, "IndSpouseOccup", "Spouse Occupation", ProfileTypes.IndividualTaxpayer, null, 23)]
        public static readonly MetadataKey<string> SpouseOccupationKey = new MetadataKey<string>("SuperFormsIndividual_13");

        [ProfileImportInfo(ProfileTypes.Form, "IndPhoneWorkSp", "Spouse Daytime Telephone", ProfileTypes.IndividualTaxpayer, null, 24)]
        public static readonly MetadataKey<string> SpouseTelephoneKey = new MetadataKey<string>("SuperFormsIndividual_14");

        /// <summary>
        /// This spouse key uses suffix 22, while the spouse keys on either side of it use suffixes
        /// 14 and 16.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Form, "IndSp65Box", "Spouse Age 65 or Older", ProfileTypes.IndividualTaxpayer, null, 25)]
        public static readonly MetadataKey<string> SpouseAge65OrOlderKey = new MetadataKey<string>("SuperFormsIndividual_22");

        [ProfileImportInfo(ProfileTypes.Form, "IndSpBlindBox", "Spouse Blind", ProfileTypes.IndividualTaxpayer, null, 26)]
        public static readonly MetadataKey<string> SpouseBlindKey = new MetadataKey<string>("SuperFormsIndividual_16");

        /// <summary>
        /// Positions 27 to 34 describe the taxpayer's business. Unlike the home address, the
        /// business address has two separate line fields.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Form, "IndBusName", "Business Business Name", ProfileTypes.IndividualTaxpayer, null, 27)]
        public static readonly MetadataKey<string> BusinessNameKey = new MetadataKey<string>("SuperFormsIndividual_17");

        [ProfileImportInfo(ProfileTypes.Form, "IndBusAddress", "Business Address Line 1", ProfileTypes.IndividualTaxpayer, null, 28)]
        public static readonly MetadataKey<string> BusinessAddressKey = new MetadataKey<string>("SuperFormsIndividual_18");

        [ProfileImportInfo(ProfileTypes.Form, "IndBusAddress2", "Business Address Line 2", ProfileTypes.IndividualTaxpayer, null, 29)]
        public static readonly MetadataKey<string> BusinessAddress2Key = new MetadataKey<string>("SuperFormsIndividual_19");

        [ProfileImportInfo(ProfileTypes.Form, "IndBusCity", "Business City", ProfileTypes.IndividualTaxpayer, null, 30)]
        public static readonly MetadataKey<string> BusinessCityKey = new MetadataKey<string>("SuperFormsIndividual_36");

        [ProfileImportInfo(ProfileTypes.Form, "IndBusState", "Business State", ProfileTypes.IndividualTaxpayer, null, 31)]
        public static readonly MetadataKey<string> BusinessStateKey = new MetadataKey<string>("SuperFormsIndividual_37");

        /// <summary>
        /// Business city, state and zip use suffixes 36 to 38, continuing above the highest suffix
        /// used by the spouse keys.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Form, "IndBusZipCode", "Business Zip Code", ProfileTypes.IndividualTaxpayer, null, 32)]
        public static readonly MetadataKey<string> BusinessZipKey = new MetadataKey<string>("SuperFormsIndividual_38");

        [ProfileImportInfo(ProfileTypes.Form, "IndBusIDNum", "Business FEIN", ProfileTypes.IndividualTaxpayer, null, 33)]
        public static readonly MetadataKey<string> BusinessFeinKey = new MetadataKey<string>("SuperFormsIndividual_20");

        /// <summary>
        /// This entry closes the position sequence at 34.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Form, "IndBusPhone", "Business Telephone Number", ProfileTypes.IndividualTaxpayer, null, 34)]
        public static readonly MetadataKey<string> BusinessTelephoneKey = new MetadataKey<string>("SuperFormsIndividual_21");
    }
}
