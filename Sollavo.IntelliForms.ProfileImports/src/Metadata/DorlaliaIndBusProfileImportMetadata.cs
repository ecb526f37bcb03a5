/*
 * Maps each column of a Dorlalia client export to a metadata key whose attribute gives the
 * individual form field, the header text and the business form field. The CSV import picks this
 * layout when a file has no section line and these headers match at least as many cells as the
 * preparer layout's, since a tie keeps the first layout. ApplyProfileImportToForm fills the
 * business field for a business row when one is given, and the individual field otherwise.
 */
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.ProfileImports.Attributes;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports.Metadata
{
    /// <summary>
    /// Column mappings for the client rows of a Dorlalia export, which may be individuals or
    /// businesses: the first field is filled for an individual profile, the second for a business.
    /// The whole names arrive in one column each ("Last, First Middle") and the import splits them
    /// into the name keys.
    /// </summary>
    public class DorlaliaIndBusProfileImportMetadata
    {
        /// <summary>
        /// An individual row finds an empty first field and fills nothing from Name, while a
        /// business row puts it in CompanyName. The final true marks the column required, so
        /// ProfileModel.IsValid fails a row whose Name is blank.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "", "Name", ProfileTypes.Business, "CompanyName", 0, true)]
        public static readonly MetadataKey<string> NameKey = new MetadataKey<string>("DorlaliaIndBus_Name", string.Empty, true);
        /// <summary>
        /// With no business field, a business row falls back to IndFLName. The same holds for the
        /// other name and apartment keys below that have a first field.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "IndFLName", "Last Name", ProfileTypes.Business, null, 0, false)]
        public static readonly MetadataKey<string> LastNameKey = new MetadataKey<string>("DorlaliaIndBus_LastName", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "IndFFName", "First Name", ProfileTypes.Business, null, 0, false)]
        public static readonly MetadataKey<string> FirstNameKey = new MetadataKey<string>("DorlaliaIndBus_FirstName", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "IndFMName", "Middle Initial", ProfileTypes.Business, null, 0, false)]
        public static readonly MetadataKey<string> MiddleInitialKey = new MetadataKey<string>("DorlaliaIndBus_MiddleInitial", string.Empty, true);
        /// <summary>
        /// Both fields are empty or null, so ApplyProfileImportToForm fills nothing from Spouse
        /// Name for either profile type.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "", "Spouse Name", ProfileTypes.Business, null, 0, false)]
        public static readonly MetadataKey<string> SpouseNameKey = new MetadataKey<string>("DorlaliaIndBus_SpouseName", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "IndSLName", "Spouse Last Name", ProfileTypes.Business, null, 0, false)]
        public static readonly MetadataKey<string> SpouseLastNameKey = new MetadataKey<string>("DorlaliaIndBus_SpouseLastName", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "IndSFName", "Spouse First Name", ProfileTypes.Business, null, 0, false)]
        public static readonly MetadataKey<string> SpouseFirstNameKey = new MetadataKey<string>("DorlaliaIndBus_SpouseFirstName", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "IndSMName", "Spouse Middle Initial", ProfileTypes.Business, null, 0, false)]
        public static readonly MetadataKey<string> SpouseMiddleInitialKey = new MetadataKey<string>("DorlaliaIndBus_SpouseMiddleInitial", string.Empty, true);
        /// <summary>
        /// Address goes to IndStreet for an individual row and to CompanyAddress for a business
        /// row.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "IndStreet", "Address", ProfileTypes.Business, "CompanyAddress", 0, false)]
        public static readonly MetadataKey<string> AddressKey = new MetadataKey<string>("DorlaliaIndBus_Address", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "IndAptNum", "Apartment Number", ProfileTypes.Business, null, 0, false)]
        public static readonly MetadataKey<string> ApartmentNumberKey = new MetadataKey<string>("DorlaliaIndBus_ApartmentNumber", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "IndState", "State", ProfileTypes.Business, "CompanyState", 0, false)]
        public static readonly MetadataKey<string> StateKey = new MetadataKey<string>("DorlaliaIndBus_State", string.Empty, true);
        /// <summary>
        /// Organization State, FEIN and Business Start Date fill only a business row; for an
        /// individual row the empty first field makes ApplyProfileImportToForm skip them.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "", "Organization State", ProfileTypes.Business, "CompanyStateInc", 0, false)]
        public static readonly MetadataKey<string> OrganizationStateKey = new MetadataKey<string>("DorlaliaIndBus_OrganizationState", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "", "FEIN", ProfileTypes.Business, "CompanyIDNum", 0, false)]
        public static readonly MetadataKey<string> FeinKey = new MetadataKey<string>("DorlaliaIndBus_FEIN", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "", "Business Start Date", ProfileTypes.Business, "CompanyDateInc", 0, false)]
        public static readonly MetadataKey<string> BusinessStartDateKey = new MetadataKey<string>("DorlaliaIndBus_BusinessStartDate", string.Empty, true);
    }
}
