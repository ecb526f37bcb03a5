/*
 * Takes return metadata and a formset, and returns metadata updated from the formset's form
 * descriptor properties.
 */
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Taxes.Structure.Forms.Returns
{
    [ReviewDesign("Replace this interface (and implementations) for extracting return header data with attributes on the metadata descriptors or return header properties")]
    public interface IMetadataUpdater
    {

        IMetadata UpdateFormDescriptorProperties(IMetadata rh, IFormset formset);

    }
}
