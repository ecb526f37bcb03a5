using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Data
{
  /// <summary>
  /// This interface describes the data for a formset where /*all*/ the data is kept. This is the
  /// foundation of the formset implementation in Next and contains all the forms data, sheets data,
  /// and cell data.
  ///
  /// Storage Policy (formset names normal state): names are stored un-qual'd locally, and with a
  /// qual-to-parent when not local. Local is the precedent's parent. This is the typically only way
  /// to achieve polymorphism. There are some sort-of/obsolete use cases where a core formset author
  /// duplicates a form. We've always been a bit unsure of how this would work.  There are also cases
  /// where the preceding doesn't hold. At calcgen time, names like "root.Form.name" may be reduced
  /// to "Form.name" because all calc declares are at the root so its never an issue. Conversely, jack
  /// get/set operations don't always fully qualify names. There are also rare cases when forms
  /// are removed, child qualified names still contain the removed form name.
  /// </summary>
  public interface IFormsetData : IMetadataItemProvider, INavigable<string>, IHasModifiedFlag,
    ISupportsKeyChange<string>, IVariableSet, IHasVariableSet
  {
    /// <summary>
    /// Formset-level named cells; names follow the storage policy above.
    /// </summary>
    IItemProvider<string, INamedCellData<IFormsetData, string>> Cells { get; }
    /// <summary>
    /// Form data keyed by FormKey.
    /// </summary>
    IItemProvider<FormKey, IFormData> Forms { get; }

    // do not set, uninitialized default is good
    IItemProvider<Variant, IAttachment> Attachments { get; set; }
  }
}
