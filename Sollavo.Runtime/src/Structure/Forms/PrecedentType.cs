namespace Sollavo.Runtime.Structure.Forms
{
  /// <summary>
  /// Specifies the types of special precedents available at the formset-level.
  /// </summary>
  public enum PrecedentType
  {
    /// <summary>
    /// The default special precedent type.
    /// </summary>
    Default,

    /// <summary>
    /// Environment variables e.g. %WKPATH%.
    /// </summary>
    Envvar
  }
}
