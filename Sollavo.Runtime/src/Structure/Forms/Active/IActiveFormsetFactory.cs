using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Active
{

  /// <summary>
  /// Instantiates an active formset by loading up the indicated formset by whatever means necessary.
  /// </summary>
  public interface IActiveFormsetFactory
  {
    /// <summary>
    /// Builds an active formset from its id, loading it from wherever it is stored.
    /// </summary>
    IFormset Create(FormsetId id);
  }
}
