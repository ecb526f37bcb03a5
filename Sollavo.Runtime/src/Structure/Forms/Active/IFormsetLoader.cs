using Sollavo.Runtime.Structure.Forms.StoredFormset;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  /// <summary>
  /// Takes a stored formset and produces an active formset.
  /// </summary>
  public interface IFormsetLoader
  {
    /// <summary>
    /// Produces an active formset from a stored one.
    /// </summary>
    IFormset Load(IStoredFormset storedFormset);
  }
}
