namespace Sollavo.Runtime.Structure.Forms.Common
{
  /// <summary>
  /// Sets how far a transplant reaches beyond the given form.
  /// </summary>
  public enum TransplantOptions
  {
    /// <summary>
    /// Restricts transplant scope to the given form.
    /// </summary>
    TransplantForm,

    /// <summary>
    /// Transplants the form but also transplants dependent forms as well if requested.
    /// </summary>
    TransplantAll,

    /// <summary>
    /// Restricts transplant scope to the nearest upstream user interface form and it's downstream
    /// dependents.
    /// </summary>
    Normal,

    /// <summary>
    /// Transplants the nearest upstream user interface form and all downstream dependents regardless
    /// of UI or '5Z' attributes.
    /// </summary>
    NormalAll,
  }
}
