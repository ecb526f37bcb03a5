/*
 * Client-side sheet data: identified by string, with metadata, a name and named cells keyed by
 * string.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  public interface ISheetData : IIdentifiable<string>, IHasMetadata
  {
    string Name { get; }
    IItemProvider<string, INamedCellData> Cells { get; }
  }
}
