/*
 * Data for one form under formset data: re-keyable by FormKey, with metadata, a modified flag, its
 * own variables, the master id it points to, its sheets and form-level named cells.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Data
{
  public interface IFormData : IMetadataItemProvider,
    INavigableChild<IFormsetData, string, FormKey>, ISupportsKeyChange<FormKey>, IHasModifiedFlag,
    IVariableSet, IHasVariableSet
  {
    FormMasterId MasterId { get; set; }

    IItemProvider<string, ISheetData> Sheets { get; }
    IItemProvider<string, INamedCellData<IFormData, FormKey>> Cells { get; }
  }
}
