using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Data
{
  /// <summary>
  /// IActivityMap translate a zero-based traditional valer row
  /// to another formset and form that is used for UI (form.rowaccessrecallo) 
  /// </summary>
  public interface IActivityMap
  {
    /// <summary>
    /// Maps a form key to the form used for UI.
    /// </summary>
    FormKey MapForm(FormKey key);
    /// <summary>
    /// Row mapping for one array on a form.
    /// </summary>
    IPropertyMap GetPropertyMapForArray(FormKey key, string array);
    /// <summary>
    /// Records that a row of the array maps to mappedRow.
    /// </summary>
    void RegisterArrayMapping(FormKey key, string array, int row, int mappedRow);
  }
}
