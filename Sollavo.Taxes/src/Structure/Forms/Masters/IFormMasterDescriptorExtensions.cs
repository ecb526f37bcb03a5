/*
 * Reads a form master's metadata and turns it into an agency, a display name, an alert status, a
 * menu name and a print option. GetAgency maps the form-group code to a FormAgency, and
 * GetAgencyName and GetAgencyLevel both build on it. The plain readers return an empty string when
 * their key is absent. None of the methods write to the metadata.
 */
using System;
using Sollavo.Core.Extensions;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;

namespace Sollavo.Taxes.Structure.Forms.Masters
{
    public static class IFormMasterDescriptorExtensions
    {
        /// <summary>
        /// Only the exact codes "f", "s" and "l" give a known level. A missing group or any other
        /// code gives Unknown, and that includes "F", because the switch compares case-sensitively.
        /// </summary>
        public static FormAgency GetAgency(this IFormMasterDescriptor masterDescriptor)
        {
            string formAgency = masterDescriptor.Metadata.HasValue(FormMasterMetadata.FormGroup) ? masterDescriptor.Metadata[FormMasterMetadata.FormGroup].AsString : null;
            string masterName = masterDescriptor.Metadata.HasValue(FormMasterMetadata.FormGroup) ? masterDescriptor.Metadata[FormMasterMetadata.MasterName].AsString : null;

            if (formAgency == null)
            {
                return new FormAgency(FormAgencyLevel.Unknown);
            }

            switch (formAgency)
            {
                case "f":
                    return new FormAgency(FormAgencyLevel.Federal);

                // State and local agencies carry the first two characters of the master name,
                // upper-cased, so a master name of "xy100" gives "XY". The name needs at least two
                // characters for Substring to succeed.
                case "s":
                    return new FormAgency(FormAgencyLevel.State, masterName.Substring(0,2).ToUpper());

                case "l":
                    return new FormAgency(FormAgencyLevel.Local, masterName.Substring(0, 2).ToUpper());

                default:
                    return new FormAgency(FormAgencyLevel.Unknown);
            }
        }

        /// <summary>
        /// Turns the agency level into a display word, and reports Unknown as "Other".
        /// </summary>
        public static string GetAgencyName(this IFormMasterDescriptor master)
        {
            FormAgency agency = master.GetAgency();
            if (agency == null || agency.AgencyLevel == FormAgencyLevel.Unknown)
                return "Other";

            switch (agency.AgencyLevel)
            {
                case FormAgencyLevel.Federal:
                    return "Federal";
                case FormAgencyLevel.Local:
                    return "Local";
                case FormAgencyLevel.State:
                    return "State";
                default:
                    return agency.State;
            }

        }

        /// <summary>
        /// Falls back to Unknown when GetAgency yields null, so callers always get a defined level.
        /// </summary>
        public static FormAgencyLevel GetAgencyLevel(this IFormMasterDescriptor master)
        {
            FormAgency agency = master.GetAgency();
            return agency?.AgencyLevel ?? FormAgencyLevel.Unknown;
        }

        /// <summary>
        /// Gives an empty string, not an exception, when the alert entry is absent.
        /// </summary>
        public static string GetFormAlertStatus(this IFormMasterDescriptor descriptor)
        {
            if (!descriptor.Metadata.HasValue(FormMasterMetadata.Alert))
                return string.Empty;
            return descriptor.Metadata[FormMasterMetadata.Alert].AsString;
        }

        public static string GetFormName(this IFormMasterDescriptor descriptor)
        {
            if (!descriptor.Metadata.HasValue(FormMasterMetadata.MenuName))
                return string.Empty;
            return descriptor.Metadata[FormMasterMetadata.MenuName].AsString;
        }

        /// <summary>
        /// A stored 1 gives false, and everything else gives null. That includes a missing entry
        /// (read as -1), any other stored number, and a copy name not listed (value stays 0).
        /// "Custom Copy" returns false without reading the metadata, and a null descriptor returns
        /// null.
        /// </summary>
        public static bool? GetPrintOptionFromManifest(this IFormMasterDescriptor descriptor, string copy)
        {
            if (descriptor == null)
                return null;

            int value = 0;
            switch (copy)
            {
                case "Filing Copy":
                    value = (descriptor.Metadata.HasValue(FormMasterMetadata.PrintFilingCopy) ? descriptor.Metadata.GetValue(FormMasterMetadata.PrintFilingCopy).AsInt32 : -1);
                    break;
                case "Preparer Copy":
                    value = (descriptor.Metadata.HasValue(FormMasterMetadata.PrintPrepCopy) ? descriptor.Metadata.GetValue(FormMasterMetadata.PrintPrepCopy).AsInt32 : -1);
                    break;
                case "Client Copy":
                    value = (descriptor.Metadata.HasValue(FormMasterMetadata.PrintCustCopy) ? descriptor.Metadata.GetValue(FormMasterMetadata.PrintCustCopy).AsInt32 : -1);
                    break;
                case "Custom Copy":
                    return false;
            }



            switch (value)
            {
                case 1:
                    return false;
                default:
                    return null;
            }
        }
    }
}
