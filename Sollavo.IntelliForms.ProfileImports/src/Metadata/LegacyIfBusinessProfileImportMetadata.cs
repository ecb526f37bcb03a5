/*
 * Declares 52 string-typed metadata keys for business, plan-sponsor and plan-admin profile fields,
 * and ties each one through a ProfileImportInfo attribute to a source field name and a display
 * label. The code only declares data: every field is static readonly and is built once, in
 * declaration order, when the class is first initialized. The attributes do nothing by themselves
 * and only take effect when some code reads them by reflection. Every attribute passes
 * ProfileTypes.Individual first, Individual | Fiduciary fourth and null fifth. The last flag is
 * false everywhere except on NameKey, and the double is -1 on IdKey and 0 on all the others.
 */
using Sollavo.Metadata;
using Sollavo.IntelliForms.ProfileImports.Attributes;
using Sollavo.IntelliForms.Forms;

namespace Sollavo.IntelliForms.ProfileImports.Metadata
{
    /// <summary>
    /// Holds keys only, with no instance state or behaviour. Each key lives on a public static
    /// readonly field, so it can be read without creating an instance, and the field reference
    /// cannot be reassigned after type initialization.
    /// </summary>
    public class LegacyIfBusinessProfileImportMetadata
    {

        /// <summary>
        /// Empty public constructor that sets nothing, since every member of the class is static.
        /// Creating an instance gives no access to anything the static fields do not already
        /// provide.
        /// </summary>
        public LegacyIfBusinessProfileImportMetadata() { }

        /// <summary>
        /// Differs from every other entry in three ways: its source-name argument is the empty
        /// string, its label is "pkID pkID", and its double argument is -1 rather than 0. Code that
        /// reads these attributes by reflection and filters or orders on the double will therefore
        /// handle this entry apart from the rest. Its key text, "LegacyIfBusiness_pkIDpkID", is the
        /// label with the space removed.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "", "pkID pkID", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, -1d, false)]
        public static readonly MetadataKey<string> IdKey = new MetadataKey<string>("LegacyIfBusiness_pkIDpkID", string.Empty, true);

        /// <summary>
        /// These two entries, BoxFiduciary and BoxPlan, are the only source names here without the
        /// Company prefix. Like every other key in the class, their values are typed as string, so
        /// the declaration fixes no check-box or boolean form.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "BoxFiduciary", "Business Show Fiduciary", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> ShowFiduciaryKey = new MetadataKey<string>("LegacyIfBusiness_BusinessShowFiduciary", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "BoxPlan", "Business Show Plan", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> ShowPlanKey = new MetadataKey<string>("LegacyIfBusiness_BusinessShowPlan", string.Empty, true);

        /// <summary>
        /// The first constructor argument is a text identifier, separate from both the field name
        /// and the attribute's source name. For example, source name CompanyClientNum maps to field
        /// ClientNumberKey and to key text "LegacyIfBusiness_BusinessClientNumber".
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyClientNum", "Business Client Number", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> ClientNumberKey = new MetadataKey<string>("LegacyIfBusiness_BusinessClientNumber", string.Empty, true);

        /// <summary>
        /// Only entry whose last attribute argument is true, so code that reads that flag will
        /// single out the legal name from the other 51 keys. Its key text is written exactly as it
        /// stands, and lookups by text must match it character for character, including its prefix.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyName", "Business Business/Legal Name", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, true)]
        public static readonly MetadataKey<string> NameKey = new MetadataKey<string>("LegacyIfBusines_BusinessLegalName", string.Empty, true);

        /// <summary>
        /// The domestic address is split across four keys (address, city, state, ZIP). The three
        /// keys that follow it hold the foreign province, country and ZIP separately, so one
        /// profile can hold values in both sets.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyAddress", "Business Address", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> AddressKey = new MetadataKey<string>("LegacyIfBusiness_BusinessAddress", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyCity", "Business City", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> CityKey = new MetadataKey<string>("LegacyIfBusiness_BusinessCity", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyState", "Business State", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> StateKey = new MetadataKey<string>("LegacyIfBusiness_BusinessState", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyZipCode", "Business ZIP Code", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> ZipKey = new MetadataKey<string>("LegacyIfBusiness_BusinessZIPCode", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyProvince", "Business Foreign Province", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> ForeignProvinceKey = new MetadataKey<string>("LegacyIfBusiness_BusinessForeignProvince", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyCountry", "Business Foreign Country", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> ForeignCountryKey = new MetadataKey<string>("LegacyIfBusiness_BusinessForeignCountry", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyForeignZip", "Business Foreign Zip", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> ForeignZipKey = new MetadataKey<string>("LegacyIfBusiness_BusinessForeignZip", string.Empty, true);

        /// <summary>
        /// The federal and state identifiers are separate keys with their own source names,
        /// CompanyIDNum and CompanyIDAcct. The key text for the state ID is used exactly as
        /// written, like every other key here.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyIDNum", "Business FEIN", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> FeinKey = new MetadataKey<string>("LegacyIfBusiness_BusinessFEIN", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyIDAcct", "Business State ID", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> StateIdKey = new MetadataKey<string>("LegacyIfBusines_BusinessStateID", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyPhoneDay", "Business Daytime Telephone Number", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> TelephoneKey = new MetadataKey<string>("LegacyIfBusiness_BusinessDaytimeTelephoneNumber", string.Empty, true);

        /// <summary>
        /// Declared as MetadataKey&lt;string&gt;, like every other key in the class, so this
        /// declaration fixes no date type or format for the start date.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyDateInc", "Business Date Business Started", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> DateStartedKey = new MetadataKey<string>("LegacyIfBusiness_BusinessDateBusinessStarted", string.Empty, true);

        /// <summary>
        /// Shows how key text usually follows the label with spaces and punctuation removed.
        /// "Business State of Organization / Incorporation" becomes
        /// "LegacyIfBusiness_BusinessStateofOrganizationIncorporation". This is a pattern, not a
        /// rule every entry keeps.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyStateInc", "Business State of Organization / Incorporation", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> StateOfOrgKey = new MetadataKey<string>("LegacyIfBusiness_BusinessStateofOrganizationIncorporation", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyContactName", "Business Contact Name and Title", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> ContactNameAndTitleKey = new MetadataKey<string>("LegacyIfBusiness_BusinessContactNameandTitle", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyContactPhone", "Business Contact Telephone Number", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> ContactTelephoneKey = new MetadataKey<string>("LegacyIfBusiness_BusinessContactTelephoneNumber", string.Empty, true);

        /// <summary>
        /// The fiduciary and decedent entries share the same Individual | Fiduciary argument as all
        /// the other keys, so nothing in these attributes treats them differently from the plain
        /// business fields.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyNameFid", "Business Name of Fiduciary", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> NameOfFiduciaryKey = new MetadataKey<string>("LegacyIfBusiness_BusinessNameofFiduciary", string.Empty, true);

        /// <summary>
        /// The label text is kept exactly as written, inner spacing included. The key text drops
        /// the spaces and the apostrophe, giving
        /// "BusinessDecedentsDateofDeathorDateTrustEstablished".
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyDateDeath", "Business Decedent's Date of   Death or Date Trust Established", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> DecedentsDateOfDeathKey = new MetadataKey<string>("LegacyIfBusiness_BusinessDecedentsDateofDeathorDateTrustEstablished", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyDecIDNum", "Business Decedent's SSN", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> DecedentsSsnKey = new MetadataKey<string>("LegacyIfBusiness_BusinessDecedentsSSN", string.Empty, true);

        /// <summary>
        /// The plan or trust name is spread over three keys (CompanyPlanName, CompanyPlanName2,
        /// CompanyPlanName3). Each is stored separately, and nothing here joins them into one
        /// value.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyPlanName", "Business Plan/Trust Name", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanNameKey = new MetadataKey<string>("LegacyIfBusiness_BusinessPlanTrustName", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyPlanName2", "Business Plan/Trust Name 2", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanName2Key = new MetadataKey<string>("LegacyIfBusiness_BusinessPlanTrustName2", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyPlanName3", "Business Plan/Trust Name 3", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanName3Key = new MetadataKey<string>("LegacyIfBusiness_BusinessPlanTrustName3", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyPlanNum", "Business Plan Number", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanNumberKey = new MetadataKey<string>("LegacyIfBusiness_BusinessPlanNumber", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyPlanYear", "Business Plan Year", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanYearKey = new MetadataKey<string>("LegacyIfBusiness_BusinessPlanYear", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyThirdPartyRep", "Business Third Party Representative", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> ThirdPartyRepKey = new MetadataKey<string>("LegacyIfBusiness_BusinessThirdPartyRepresentative", string.Empty, true);

        /// <summary>
        /// Starts the eight Plan Sponsor entries, which run through PlanSponsorTelephoneKey. All of
        /// them use the "LegacyIfBusiness_PlanSponsor" key prefix rather than
        /// "LegacyIfBusiness_Business".
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanySponsorName1", "Plan Sponsor Name", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanSponsorNameKey = new MetadataKey<string>("LegacyIfBusiness_PlanSponsorName", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanySponsorAddress", "Plan Sponsor Address", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanSponsorAddressKey = new MetadataKey<string>("LegacyIfBusiness_PlanSponsorAddress", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanySponsorCity", "Plan Sponsor City", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanSponsorCityKey = new MetadataKey<string>("LegacyIfBusiness_PlanSponsorCity", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanySponsorState", "Plan Sponsor State", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanSponsorStateKey = new MetadataKey<string>("LegacyIfBusiness_PlanSponsorState", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanySponsorZip", "Plan Sponsor ZIP Code", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanSponsorZipKey = new MetadataKey<string>("LegacyIfBusiness_PlanSponsorZIPCode", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanySponsorCounty", "Plan Sponsor County Name", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanSponsorCountyNameKey = new MetadataKey<string>("LegacyIfBusiness_PlanSponsorCountyName", string.Empty, true);

        /// <summary>
        /// The source name is CompanyPlanIDNum, not a CompanySponsor name, even though the label
        /// and key text both describe the sponsor's FEIN. To find this entry by its source name,
        /// search for CompanyPlanIDNum, not for a Sponsor name.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyPlanIDNum", "Plan Sponsor FEIN", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanSponsorFeinKey = new MetadataKey<string>("LegacyIfBusiness_PlanSponsorFEIN", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanySponsorTel", "Plan Sponsor Telephone Number", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanSponsorTelephoneKey = new MetadataKey<string>("LegacyIfBusiness_PlanSponsorTelephoneNumber", string.Empty, true);

        /// <summary>
        /// Starts the ten consecutive Plan Admin entries, which run through
        /// PlanAdminEmployerTaxYearKey. CompanyAdminName1 and CompanyAdminName2 map to two
        /// different things, the contact name and the business name.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyAdminName1", "Plan Admin Contact Name", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanAdminContactNameKey = new MetadataKey<string>("LegacyIfBusiness_PlanAdminContactName", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyAdminName2", "Plan Admin Business Name", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanAdminBusinessNameKey = new MetadataKey<string>("LegacyIfBusiness_PlanAdminBusinessName", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyAdminAddress", "Plan Admin Address", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanAdminAddressKey = new MetadataKey<string>("LegacyIfBusiness_PlanAdminAddress", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyAdminCity", "Plan Admin City", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanAdminCityKey = new MetadataKey<string>("LegacyIfBusiness_PlanAdminCity", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyAdminState", "Plan Admin State", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanAdminStateKey = new MetadataKey<string>("LegacyIfBusiness_PlanAdminState", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyAdminZip", "Plan Admin ZIP Code", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanAdminZipKey = new MetadataKey<string>("LegacyIfBusiness_PlanAdminZIPCode", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyAdminCounty", "Plan Admin County Name", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanAdminCountyNameKey = new MetadataKey<string>("LegacyIfBusiness_PlanAdminCountyName", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyAdminID", "Plan Admin FEIN", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanAdminFeinKey = new MetadataKey<string>("LegacyIfBusiness_PlanAdminFEIN", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyAdminTel", "Plan Admin Contact Telephone Number", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanAdminContactTelephoneKey = new MetadataKey<string>("LegacyIfBusiness_PlanAdminContactTelephoneNumber", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyAdminEmpYear", "Plan Admin Employer's Tax Year", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanAdminEmployerTaxYearKey = new MetadataKey<string>("LegacyIfBusiness_PlanAdminEmployersTaxYear", string.Empty, true);

        /// <summary>
        /// After the plan-admin block the list returns to Business-labelled entries. This shows the
        /// declaration order is not grouped strictly by label, which matters to anything that
        /// depends on the order fields are declared in.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyDBA", "Business DBA Name", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> DbaNameKey = new MetadataKey<string>("LegacyIfBusiness_BusinessDBAName", string.Empty, true);

        /// <summary>
        /// The fiscal year end is held as two separate string keys, one for the month
        /// (CompanyFiscalM) and one for the day (CompanyFiscalD). Nothing here combines them or
        /// checks that they form a valid date together.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyFiscalM", "Business Fiscal Year End M", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> FiscalYearEndMonthKey = new MetadataKey<string>("LegacyIfBusiness_BusinessFiscalYearEndM", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyFiscalD", "Business Fiscal Year End D", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> FiscalYearEndDayKey = new MetadataKey<string>("LegacyIfBusiness_BusinessFiscalYearEndD", string.Empty, true);

        /// <summary>
        /// Although their source names share the CompanyContact prefix with the business contact
        /// entries, these two are labelled and keyed as Plan Admin contact title and email.
        /// CompanyContactName, by contrast, maps to the business "Contact Name and Title" key.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyContactTitle", "Plan Admin Contact Title", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanAdminContactTitleKey = new MetadataKey<string>("LegacyIfBusiness_PlanAdminContactTitle", string.Empty, true);

        [ProfileImportInfo(ProfileTypes.Individual, "CompanyContactEmail", "Plan Admin Contact EMail", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> PlanAdminContactEmailKey = new MetadataKey<string>("LegacyIfBusiness_PlanAdminContactEMail", string.Empty, true);

        /// <summary>
        /// The last key declared. CompanyContactFax goes back to a Business label and the
        /// "LegacyIfBusiness_Business" key prefix, unlike the CompanyContactTitle and
        /// CompanyContactEmail entries just above it.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "CompanyContactFax", "Business Contact Fax", ProfileTypes.Individual | ProfileTypes.Fiduciary, null, 0d, false)]
        public static readonly MetadataKey<string> ContactFaxKey = new MetadataKey<string>("LegacyIfBusiness_BusinessContactFax", string.Empty, true);
    }
}
