/*
 * Maps the columns of an individual section in the IntelliForms profile CSV to metadata keys, each
 * naming the form field its value fills and the header text it is matched by. The second profile
 * type is All with no second field, so ApplyProfileImportToForm always uses the first field
 * whatever profile type it is given.
 */
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.ProfileImports.Attributes;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports.Metadata
{
    /// <summary>
    /// Column mappings for individual profiles in the IntelliForms profile CSV; the export commands
    /// also use this type to build the individual header row and cells.
    /// </summary>
    public class LegacyIfIndividualProfileImportMetadata
    {
        /// <summary>
        /// The final true marks first and last name required, so ProfileModel.IsValid fails a row
        /// where either is blank.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "IndFFName", "Taxpayer First Name", ProfileTypes.All, null, 0, true)]
        public static readonly MetadataKey<string> FirstNameKey = new MetadataKey<string>("LegacyIfIndividual_TaxpayerFirstName", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "IndFLName", "Taxpayer Last Name", ProfileTypes.All, null, 0, true)]
        public static readonly MetadataKey<string> LastNameKey = new MetadataKey<string>("LegacyIfIndividual_TaxpayerLastName", string.Empty, true);
        /// <summary>
        /// The four box columns are optional, and a blank cell fills nothing, since
        /// ApplyProfileImportToForm skips whitespace values.
        /// </summary>
        [ProfileImportInfo(ProfileTypes.Individual, "IndYou65Box", "Taxpayer Age 65 or Older", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> Age65OrOlderKey = new MetadataKey<string>("LegacyIfIndividual_TaxpayerAge65orOlder", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "IndYouBlindBox", "Taxpayer Blind", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> BlindKey = new MetadataKey<string>("LegacyIfIndividual_TaxpayerBlind", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "IndSp65Box", "Spouse Age 65 or Older", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> SpouseAge65OrOlderKey = new MetadataKey<string>("LegacyIfIndividual_SpouseAge65orOlder", string.Empty, true);
        [ProfileImportInfo(ProfileTypes.Individual, "IndSpBlindBox", "Spouse Blind", ProfileTypes.All, null, 0, false)]
        public static readonly MetadataKey<string> SpouseBlindKey = new MetadataKey<string>("LegacyIfIndividual_SpouseBlind", string.Empty, true);
    }
}
