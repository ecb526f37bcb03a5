/*
 * Gives subclasses two lookups, the text of a named cell on a form and the research link from
 * metadata. Both return an empty string when nothing usable is found.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;

namespace ELDETEC.Integrations.ResearchAndLearning.Windows
{
    public abstract class BrasarenTppInfoProvider : BaseTppInfoProvider
    {
        protected virtual string GetCellValue(IForm form, string cellName)
        {
            var cell = form?.GetCellByName(cellName);
            return cell == null ? string.Empty : cell.Value.AsString;
        }

        protected virtual string GetResearchLinkFromMetadata(IMetadata metadata)
        {
            var value = metadata.GetValueOrDefault(StandardRuntimeMetadata.ResearchLink, Variant.Unset);
            // A missing key comes back as Unset, so a missing key and a non-string value both
            // yield the empty string.
            return value.IsUnset || !value.IsString ? string.Empty : value.AsString;
        }
    }
}
