/*
 * Visits every sheet of one form in order, passing either each sheet to a callback or, through a
 * new SheetVisitor per sheet, each cell.
 */
using System;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public class FormVisitor
  {
    private readonly IForm _form;

    public FormVisitor(IForm form)
    {
      _form = form;
    }

    public void Accept(Action<ISheet> visitor)
    {
      foreach (var sheet in _form.Sheets)
      {
        visitor(sheet);
      }
    }

    /// <summary>
    /// Cells are reached sheet by sheet, so their order is the sheet order followed by each
    /// SheetVisitor's own order.
    /// </summary>
    public void Accept(Action<ICell> visitor)
    {
      foreach (var sheet in _form.Sheets)
      {
        var sheetVisitor = new SheetVisitor(sheet);
        sheetVisitor.Accept(visitor);
      }
    }
  }
}
