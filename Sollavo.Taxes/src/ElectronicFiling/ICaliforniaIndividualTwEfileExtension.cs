/*
 * Derives California submission values from an ITwEfile through extension methods. The individual
 * values are fixed or come from StateSubmissionTyp. The business values resolve efile.Package as a
 * short name (for example "PP" or "XX") through Package.Parse, which throws on a null Package and
 * returns Package.None for an unknown name, so an unknown name falls to the defaults.
 */
using Sollavo.Taxes.ElectronicFiling.Proxy;
using System;

namespace Sollavo.Taxes.ElectronicFiling
{
    public static class ICaliforniaIndividualTwEfileExtension
    {
        private const string CaPartnershipReturnKind_565 = "565";

        public static CAIndividual.CAGovernmentCodeType GovernmentCode(this ITwEfile efile)
        {
            return CAIndividual.CAGovernmentCodeType.CA;
        }

        public static CAIndividual.CASubmissionType SubmissionType(this ITwEfile efile)
        {
            // Exact, case-sensitive match: only "540NR" selects Item541, and any other value,
            // including "540nr", gives Item540.
            if (efile.StateSubmissionTyp == "540NR")
            {
                return CAIndividual.CASubmissionType.Item541;
            }

            return CAIndividual.CASubmissionType.Item540;
        }

        public static CAIndividual.CASubmissionCategoryType SubmissionCategoryType(this ITwEfile efile)
        {
            return CAIndividual.CASubmissionCategoryType.Standard;
        }

        public static CABusiness.CASubmissionType CaBusinessSubmissionType(this ITwEfile efile)
        {
            var submissionType = CABusiness.CASubmissionType.TaxReturn;

            var package = Package.Parse(efile.Package, Package.NameLookupBy.ShortName);

            // == compares references here, which works because Package.Parse returns the shared
            // static instances.
            if (package == Package.Scorp)
            {
                submissionType = CABusiness.CASubmissionType.Item100S;
            }
            else if (package == Package.Partnership)
            {
                // Only partnerships read StateSubmissionTyp: "565" in any letter case gives
                // Item565, and anything else gives Item100.
                submissionType = efile.StateSubmissionTyp.Equals(CaPartnershipReturnKind_565, StringComparison.CurrentCultureIgnoreCase)
                    ? CABusiness.CASubmissionType.Item565
                    : CABusiness.CASubmissionType.Item100;
            }

            return submissionType;
        }

        public static CABusiness.CASubmissionCategoryType CaBusinessSubmissionCategoryType(this ITwEfile efile)
        {
            var submissionCategoryType = CABusiness.CASubmissionCategoryType.Standard;

            var package = Package.Parse(efile.Package, Package.NameLookupBy.ShortName);

            // Partnership gives AutomaticExtension and "XX" (ExemptOrganization) gives
            // ExemptOrganization. Every other package, including Package.None, stays Standard.
            if (package == Package.Partnership)
            {
                submissionCategoryType = CABusiness.CASubmissionCategoryType.AutomaticExtension;
            }
            else if (package == Package.ExemptOrganization)
            {
                submissionCategoryType = CABusiness.CASubmissionCategoryType.ExemptOrganization;
            }

            return submissionCategoryType;
        }

        /// <summary>
        /// Returns this fixed text for every efile and ignores its fields.
        /// </summary>
        public static string submissionManifestVersion(this ITwEfile efile)
        {
            return "submissionManifestVersion";
        }

        public static string importedIrsSchemaVersion(this ITwEfile efile)
        {
            return "importedIrsSchemaVersion";
        }
    }
}
