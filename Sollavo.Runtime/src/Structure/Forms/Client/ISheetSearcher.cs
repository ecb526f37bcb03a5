/*
 * Finds the cells of one sheet that match a search string.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  public interface ISheetSearcher
  {
    IEnumerable<ICell> GetMatches(string searchString, ISheet sheet);
  }
}
