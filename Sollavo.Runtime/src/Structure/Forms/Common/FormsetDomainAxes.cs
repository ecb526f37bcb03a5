namespace Sollavo.Runtime.Structure.Forms.Common
{
  /// <summary>
  /// Numbering starts at 10 and every later member adds one, so inserting a member shifts the
  /// values of all that follow it.
  /// </summary>
  public enum FormsetDomainAxes : ushort
  {
    /// <summary>
    /// Anchors the sequence at 10.
    /// </summary>
    Formset = 10,
    /// <summary>
    /// Value is 11.
    /// </summary>
    Form,
    Sheet,
    Cell,
    LocalName,
    GlobalName,
    Metadata,
    Master,
    NamedCell,
    CurrentFormset,
    CurrentForm,
    CurrentSheet,
    FormsetView,
    FormView,
    SheetView,
    SheetViewInstance,
    ElementView,
    PositionedCell,
    FormPresentation,
    Range,
    /// <summary>
    /// Value is 30.
    /// </summary>
    DeepLink,
    /// <summary>
    /// Value is 31: ids of a list of ranges. No axis is registered at it yet.
    /// </summary>
    RangeList,
  }
}
