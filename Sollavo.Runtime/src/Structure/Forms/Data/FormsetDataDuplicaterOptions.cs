using System;

namespace Sollavo.Runtime.Structure.Forms.Data
{
  /// <summary>
  /// Bit values that can be combined; with None, attachments and the formset id are not duplicated.
  /// </summary>
  [Flags]
  public enum FormsetDataDuplicaterOptions
  {
    /// <summary>
    /// Nothing extra is duplicated.
    /// </summary>
    None = 0,
    /// <summary>
    /// Copies the attachments too.
    /// </summary>
    DuplicateAttachments = 1 << 0,
    /// <summary>
    /// Keeps the same formset id in the copy.
    /// </summary>
    DuplicateFormsetID = 1 << 1,
    /// <summary>
    /// Leaves the forms out of the copy.
    /// </summary>
    SkipForms = 1 << 2
  }
}
