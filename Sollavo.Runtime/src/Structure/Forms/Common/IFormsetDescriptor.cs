using System.Collections.Generic;
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.StoredFormset;

namespace Sollavo.Runtime.Structure.Forms.Common
{
  /// <summary>
  /// Gives basic information about a formset required for indexing and viewing by the catalog vic.
  /// Not having to open the formset provides speed and immunity from having to know or catch
  /// startup errors.
  /// </summary>
  public interface IFormsetDescriptor : IDynamicDescriptor<FormsetId>
  {
    /// <summary>
    /// Used to lock and unlock the formset.
    /// </summary>
    void Verify(string password, bool isAdmin = false);
    /// <summary>
    /// Verifies against a stored salt and hash rather than plain text.
    /// </summary>
    void Verify(string salt, string hash, bool isAdmin = false);

    /// <summary>
    /// Sets the password for the formset. If oldPassword is not null or empty and passes for
    /// the existing password, the new password is set and the formset lock state is updated.
    /// </summary>
    void SetPassword(string oldPassword, string newPassword, bool isAdmin = false);

    /// <summary>
    /// The name of the formset.
    /// </summary>
    string Name { get; set; }
    /// <summary>
    /// Type of the formset.
    /// </summary>
    string Type { get; set; }

    /// <summary>
    /// A collection of the form names that exist in the formset.
    /// </summary>
    IEnumerable<string> Forms { get; }

    /// <summary>
    /// Whether the formset is complete.
    /// </summary>
    bool Complete { get; set; }
  }
}
