/*
 * Maps integer rows to mapped rows, and can list those rows and report the largest.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Forms.Data
{
  public interface IPropertyMap
  {
    int this[int index] { get; }

    int GetLargestMappedRow();

    IEnumerable<int> GetMappedRows();
  }
}
