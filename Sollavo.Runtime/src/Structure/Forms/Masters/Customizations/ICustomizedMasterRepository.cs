using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.Masters.Customizations
{
  /// <summary>
  /// Represents a repository of overrides to master data. This is primarily used to store arbitrary
  /// data about the customization UI for masters that belong to a given formset.
  /// </summary>
  public interface ICustomizedMasterRepository
  {
    /// <summary>
    /// Save the specified customized master form data without a source formset.
    /// </summary>
    /// <param name="data">The customized master form data to save.</param>
    void Save(IFormData data);

    /// <summary>
    /// Save the specified customized master form data with a source formset.
    /// </summary>
    /// <param name="data">The customized master form data to save.</param>
    /// <param name="formsetData">The source formset data to save with the form data.</param>
    void Save(IFormData data, IFormsetData formsetData);

    /// <summary>
    /// Loads the 'forms data' (master customization) from the repository
    /// for the given key.
    /// </summary>
    /// <param name="key">The key associated with the 'forms data.'</param>
    /// <returns>The 'forms data' if it exists, null otherwise.</returns>
    IFormData Load(FormKey key);

    /// <summary>
    /// Loads the 'forms data' (master customization) from the repository
    /// for the given key and sets <paramref name="parent"/> as
    /// its parent.
    /// </summary>
    /// <param name="key">The key associated with the 'forms data.'</param>
    /// <param name="parent">The formset data that is the parent to the master form data.</param>
    /// <returns>Whether or not the forms data pre-existed.</returns>
    bool LoadInto(FormKey key, IFormsetData parent);

    /// <summary>
    /// Deletes the 'forms data' (master customization) from the repository
    /// for the given key.
    /// </summary>
    /// <param name="key">The key associated with the 'forms data.'</param>
    void Delete(FormKey key);

    /// <summary>
    /// Determines whether or not the requested customization information exists.
    /// </summary>
    bool Contains(FormKey key);

    /// <summary>
    /// Names of the customized masters.
    /// </summary>
    IEnumerable<string> CustomizedMasterNames { get; }
  }
}
