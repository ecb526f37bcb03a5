/*
 * Data for one sheet under form data: identified by string and re-keyable, with metadata, a
 * modified flag, a name and sheet-level named cells.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Data
{
  public interface ISheetData : IMetadataItemProvider,
	  INavigableChild<IFormData, FormKey, string>, IIdentifiable<string>, ISupportsKeyChange<string>, IHasModifiedFlag
  {
    string Name { get; }
    IItemProvider<string, INamedCellData<ISheetData, string>> Cells { get; }
  }
}
