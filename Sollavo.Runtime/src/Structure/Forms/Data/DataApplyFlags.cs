using System;

namespace Sollavo.Runtime.Structure.Forms.Data
{
  /// <summary>
  /// Bit values that can be combined; None applies the data as is.
  /// </summary>
  [Flags]
  public enum DataApplyFlags
  {
    /// <summary>
    /// No extra handling.
    /// </summary>
    None = 0,

    /// <summary>
    /// Add any forms as necessary to complete application of the data.
    /// </summary>
    AddForms = 1 << 0,

    /// <summary>
    /// May cause array data to not be cleared. In this case, we're basically only taking values
    /// that we need from the data object and assuming everything else is left unchanged.
    /// </summary>
    AppendArrayData = 1 << 1,
  }
}
