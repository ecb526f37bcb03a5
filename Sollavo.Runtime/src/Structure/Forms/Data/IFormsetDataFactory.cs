using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.StoredFormset;

namespace Sollavo.Runtime.Structure.Forms.Data
{
  /// <summary>
  /// Factotry for creating formset data.
  /// </summary>
  public interface IFormsetDataFactory
  {
    /// <summary>
    /// Creates a new IFormsetData instance with sheet.md initialized with 2 dimensions.
    /// </summary>
    IFormsetData Create(string name);

    /// <summary>
    /// The new data shares the given attachments.
    /// </summary>
    IFormsetData Create(string name, IItemProvider<Variant, IAttachment> attachments);
  }
}
