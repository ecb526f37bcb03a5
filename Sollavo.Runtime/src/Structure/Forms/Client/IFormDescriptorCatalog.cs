using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  /// <summary>
  /// Provides a means of enumerating known forms available in a specific context, derived from some
  /// store of <see cref="FormDescriptorBase{T}"/> such that they can be added to a formset.
  /// </summary>
  public interface IFormDescriptorCatalog<out T> where T : FormDescriptorBase<T>
  {
    /// <summary>
    /// Enumerates known matching form descriptors that exist in the formset.
    /// </summary>
    IEnumerable<T> GetExistingDescriptors(IFormset formset);

    /// <summary>
    /// Enumerates known matching form descriptors that are available for adding to the formset.
    /// </summary>
    /// <remarks>
    /// In addition to those which are from <see cref="GetInstalledDescriptors"/> and represent new
    /// forms,  these descriptors may represent forms that exist in the formset but are of an older
    /// revision, or otherwise available for download and defined as a mapping between an existing
    /// form and a new form by name.
    /// </remarks>
    IEnumerable<T> GetAvailableDescriptors(IFormset formset, bool includeHiddenForms);

    /// <summary>
    /// Enumerates known matching form descriptors that are available for adding to the formset
    /// such that there id will not be a conflict if added.
    /// </summary>
    IEnumerable<T> GetAddableDescriptors(IFormset formset);

    /// <summary>
    /// Enumerates known matching form descriptors available from installed forms.
    /// </summary>
    /// <remarks>
    /// These are considered as forms that exist on disk or in the user space without any further
    /// information being required. These may be forms that are standard forms or forms that were
    /// created using the Sandbox and exist in a variety of locations.
    /// </remarks>
    IEnumerable<T> GetInstalledDescriptors();
  }
}
