/*
 * Extension methods that read the taxpayer's display name and email address from a formset's
 * metadata and write the email back. Missing entries fall back to defaults.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Taxes.Structure.Forms.Returns;

namespace Sollavo.Runtime.Printing.Utils
{
    public static class FormsetExtensions
    {
        /// <summary>
        /// A missing ReturnHeader.Type counts as "1040", which means last name then first name,
        /// e.g. Lee and Ann give "Lee Ann". Any other type uses ReturnHeader.Company, or an empty
        /// string if it is absent. A null formset returns null.
        /// </summary>
        public static string GetTaxPayerName(this IFormset formset)
        {
            if (formset == null) { return null; }
            string name;

            if (formset.Metadata.GetValueOrDefault("ReturnHeader.Type", (Variant) "1040").AsString
                == "1040")
            {
                var firstName = formset.Metadata.GetValueOrDefault("ReturnHeader.FirstName",
                                                                   (Variant) string.Empty).AsString;
                var lastName = formset.Metadata.GetValueOrDefault("ReturnHeader.LastName",
                                                                  (Variant) string.Empty).AsString;
                // If both name parts are missing, the result is a single space, not an empty
                // string.
                name = string.Format("{0} {1}", lastName, firstName);
            }
            else
            {
                name = formset.Metadata.GetValueOrDefault("ReturnHeader.Company",
                                                          (Variant) string.Empty).AsString;
            }

            return name;
        }

        public static string GetTaxPayerEmailAddress(this IFormset formset)
        {
            if (formset == null) { return null; }

            // A null formset returns null, while a formset with no email value returns an empty
            // string.
            if (!formset.Metadata.HasValue(ReturnHeaderMetadata.Email))
            {
                return "";
            }

            return formset.Metadata[ReturnHeaderMetadata.Email].AsString;
        }

        public static void SetTaxPayerEmailAddress(this IFormset formset, string email)
        {
            // Unlike the getters, this method has no null check on formset.
            formset.Metadata[ReturnHeaderMetadata.Email] = (Variant) email;
        }
    }
}
