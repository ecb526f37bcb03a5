/*
 * Exposes sheets through an item provider keyed by string.
 */
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Structure.Forms
{
  public interface ISheetProvider
  {
    IItemProvider<string, ISheet> Sheets { get; }
  }
}
