/*
 * Supplies the value for one placeholder name used in alert text, read from form master metadata
 * or the product year.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.IntelliForms.Infrastructure;

namespace Sollavo.Intelliforms.Alerts
{
    [Export(typeof(IFormMessageFieldResolver))]
    public class FormMessageFieldResolver: IFormMessageFieldResolver
    {
        public string GetValue(IFormMasterDescriptor formMasterDescriptor, string text)
        {
            // Names are matched case-sensitively. FJURISDICTION_FULL_NAME, FMENUNAME and
            // FDESCRIPTION read the descriptor, so they need a non-null one; the two year names do
            // not.
            switch (text)
            {
                case "FJURISDICTION_FULL_NAME":
                    return formMasterDescriptor.Metadata.GetValue(FormMasterMetadata.Jurisdiction).AsString;
                case "FMENUNAME":
                    return formMasterDescriptor.Metadata.GetValue(FormMasterMetadata.FormName).AsString;
                case "FDESCRIPTION":
                    return formMasterDescriptor.Metadata.GetValue(FormMasterMetadata.FormDescription).AsString;
                case "COPYRIGHTYEAR":
                case "APPLICATION_PRODUCT_YEAR":
                    return ApplicationConstants.ProductYear.ToString(CultureInfo.InvariantCulture);
                default:
                    // Unknown names give an empty string, so the formatter removes those
                    // placeholders from the text.
                    return String.Empty;
            }
        }
    }
}
