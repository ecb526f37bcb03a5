/*
 * Copies identifying cell values from a profile's form into the descriptor's metadata and maps
 * profile types to form names. The formset overload recalculates first and then hands the
 * formset's data to the data overload. The data overload fetches the type's form with key 1 and
 * copies named cells into descriptor keys. It then builds a display name from those copied values.
 * GetFormName and AddForm map the three types to form names and give null for any other type.
 */
using System;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.Metadata;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.IntelliForms.Profiles
{
    public class ProfilesFormHelper
    {
        public static void UpdateDescriptorFromForm(IFormDescriptor profileDescriptor, IFormset formset,
            ProfileTypes profileType)
        {
            // Recalculating first makes the copied values reflect calculated cells; the data
            // overload on its own reads whatever values are stored.
            formset.Recalculate(true);
            UpdateDescriptorFromForm(profileDescriptor, formset.Data, profileType);
        }

        public static void UpdateDescriptorFromForm(IFormDescriptor profileDescriptor, IFormsetData formsetData,
            ProfileTypes profileType)
        {
            // The type is written even when it matches no case below.
            profileDescriptor.SetValue(ProfileDescriptor.ProfileTypeKey, profileType);
            IFormData formData;
            string profileName = string.Empty;

            switch (profileType)
            {
                case ProfileTypes.Individual:
                    // The out flag is discarded, so an existing form and a newly created one are
                    // handled the same way.
                    formData = formsetData.Forms.GetOrCreateItem(FormKey.Create("PROIND", 1), out _);
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.IndividualClientNumberKey, "IndClientNum");
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.IndividualFirstNameKey, "IndFFName");
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.IndividualInitialKey, "IndFMName");
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.IndividualLastNameKey, "IndFLName");
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.IndividualSsnKey, "IndFrIDNum");
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.IndividualSpouseFirstNameKey, "IndSFName");
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.IndividualSpouseLastNameKey, "IndSLName");
                    // The display name joins the copied first and last names with a space; e.g.
                    // "Ann" and "Lee" give "Ann Lee".
                    profileName = "{0} {1}".FormatWith(profileDescriptor.GetValue(ProfileDescriptor.IndividualFirstNameKey),
                        profileDescriptor.GetValue(ProfileDescriptor.IndividualLastNameKey));
                    break;
                case ProfileTypes.Business:
                    formData = formsetData.Forms.GetOrCreateItem(FormKey.Create("PROBUS", 1), out _);
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.BusinessClientNumberKey,"CompanyClientNum");
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.BusinessNameKey, "CompanyName");
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.BusinessFeinKey, "CompanyIDNum");
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.BusinessStateIdKey, "CompanyIDAcct");
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.BusinessContactNameKey, "CompanyContactName");
                    // The business display name is the company name exactly as copied from the
                    // cell.
                    profileName = profileDescriptor.GetValue(ProfileDescriptor.BusinessNameKey);
                    break;
                case ProfileTypes.Preparer:
                    formData = formsetData.Forms.GetOrCreateItem(FormKey.Create("PROPREP", 1), out _);
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.PreparerFirstNameKey, "PrepFName");
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.PreparerLastNameKey, "PrepLName");
                    SetDescriptorValue(profileDescriptor, formData, ProfileDescriptor.PreparerPtinKey, "PrepPTin");
                    profileName = "{0} {1}".FormatWith(profileDescriptor.GetValue(ProfileDescriptor.PreparerFirstNameKey),
                        profileDescriptor.GetValue(ProfileDescriptor.PreparerLastNameKey));
                    break;
            }
            // For a type that matches no case, profileName is still empty, so the stored name is
            // cleared.
            profileDescriptor.SetValue(ProfileDescriptor.ProfileNameKey, profileName);
        }

        /// <summary>
        /// A null descriptor or null form data leaves the descriptor key untouched. Otherwise the
        /// cell is fetched by name and its value is stored as a string.
        /// </summary>
        private static void SetDescriptorValue(IFormDescriptor profileDescriptor, IFormData formData, MetadataKey<string> descName, string cellName)
        {
            if (profileDescriptor is null || formData is null)
                return;

            var cell = formData.Cells.GetOrCreateItem(cellName, out _);
            if (cell is null) return;
            profileDescriptor.SetValue(descName, cell.Value.AsString);
        }

        /// <summary>
        /// Unlisted types give null here, whereas ProfileFormResolver gives an empty string for
        /// unknown names.
        /// </summary>
        public static string GetFormName(ProfileTypes profileType)
        {
            switch (profileType)
            {
                case ProfileTypes.Business:
                    return "PROBUS";
                case ProfileTypes.Individual:
                    return "PROIND";
                case ProfileTypes.Preparer:
                    return "PROPREP";
                default:
                    return null;
            }
        }

        public static IForm AddForm(IFormset formset, ProfileTypes profileType)
        {
            var formName = GetFormName(profileType);
            // A null form name returns null without touching the formset.
            return formName == null ? null : formset.AddForm(formName);
        }
    }
}
