using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  /// <summary>
  /// Normalizes master versions if they happen to differ.
  /// </summary>
  public class FormMasterVersionNormalizer : IFormMasterVersionNormalizer
  {
    /// <summary>
    /// Returns the input unchanged; callers receive the same instance they passed in.
    /// </summary>
    public IFormsetData NormalizeMasterVersions(IFormsetData formsetData)
    {
      return formsetData;
    }
  }
}
