/*
 * Runs the generic metadata update and then, when the formset has a signature form, sets the
 * company name from its "Name" cell. Without a signature form, the base result is returned
 * unchanged.
 */
using Sollavo.Core.Extensions;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Forms;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Structure.Forms.Returns.PropertyUpdaters
{
    public class TaxFormMetadataUpdater: GenericMetadataUpdater, IMetadataUpdater
    {
        public new IMetadata UpdateFormDescriptorProperties(IMetadata metadata, IFormset formset)
        {
            IMetadata updatedMetadata = base.UpdateFormDescriptorProperties(metadata, formset);
            IForm signatureForm = formset.GetSignatureForm().Value;

            if (signatureForm == null)
            {
                return updatedMetadata;
            }

            // This is the only key this updater adds on top of the base update.
            metadata[ReturnHeaderMetadata.Company] = signatureForm.GetCellByName("Name").ValueAsString(true);

            return updatedMetadata;
        }
    }
}
