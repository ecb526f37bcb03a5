namespace Sollavo.Runtime.Controls.LorviLin
{
  using Sollavo.Runtime.Presentation.Layout;
  using Sollavo.Runtime.UI.ViewModel.Sheet;

  /// <summary>
  /// Adds no behavior; string cells use the LorviLin cell logic unchanged.
  /// </summary>
  public class StringCellElement : LorviLinCellElement
  {
    public StringCellElement(SheetViewModel sheet, ILayedOutCell cell)
      : base(sheet, cell)
    {
    }
  }
}
