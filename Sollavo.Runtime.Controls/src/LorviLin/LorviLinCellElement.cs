/*
 * A spreadsheet cell view model that shows the bound element's required, calculated, overridden,
 * flagged and locked state. It derives read-only status and a highlight brush from that state, and
 * turns the user's text into a runtime value. BoundCellUpdated raises change notifications for
 * these derived properties so bindings read them again. The Value setter maps display text to its
 * list value through GetRealValue and CellValueList. It stores a number if the text parses as a
 * double and a string otherwise, clears the flag, and then calls BoundCellUpdated.
 */
namespace Sollavo.Runtime.Controls.LorviLin
{
  using System;
  using System.Linq;
  using System.Windows.Media;
  using Sollavo.Core.Values;
  using Sollavo.Runtime.Calculation.Values;
  using Sollavo.Runtime.Presentation;
  using Sollavo.Runtime.Presentation.Layout;
  using Sollavo.Runtime.Structure.Forms.Client;
  using Sollavo.Runtime.UI.ViewModel.Sheet;
  using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

  public class LorviLinCellElement : CellElement
  {
    public LorviLinCellElement(
      SheetViewModel sheet,
      ILayedOutCell layedOutCell)
      : base(sheet, layedOutCell)
    {
    }

    public override void BoundCellUpdated()
    {
      base.BoundCellUpdated();

      this.OnPropertyChanged("IsRequired");
      this.OnPropertyChanged("IsOverridden");
      this.OnPropertyChanged("HasCalculation");
      this.OnPropertyChanged("IsCalculated");
      this.OnPropertyChanged("IsReadOnly");
      this.OnPropertyChanged("StatusHighlight");
      this.OnPropertyChanged("IsFlagged");
      this.OnPropertyChanged("IsLocked");
    }

    public ICellValueSelectionList CellValueList
    {
      get
      {
        // Cells shown as plain values have no selection list, so GetRealValue passes their text
        // through unchanged.
        if (CellPresentation.PresentationTypeHint == CellPresentationType.Value)
          return null;

        var list = Sheet.Services
          .GetCellValueListServices()
          .GetList(BoundCell);

        // If a locked list's first entry has non-empty display text, a new list is built with an
        // empty entry first, so the user can still choose an empty value.
        if (list.IsLocked && list.Items.Any() && list.Items.First().DisplayText != string.Empty)
        {
          var valueList = new CellValueSelectionList { IsLocked = list.IsLocked };
          valueList.Add(string.Empty, string.Empty);
          valueList.AddRange(list.Items);

          list = valueList;
        }
        return list;
      }
    }

    public override bool IsReadOnly
    {
      get
      {
        // A calculated cell becomes editable only once it is overridden, and a locked cell is
        // read-only in every case. For example, a calculated, unlocked cell that is not overridden
        // gives true.
        return (IsCalculated && !IsOverridden) || IsLocked;
      }
    }

    public bool IsOverridden
    {
      get
      {
        return BoundElement.IsOverridden;
      }
    }

    public bool IsRequired
    {
      get
      {
        return BoundElement.Metadata[StandardRuntimeMetadata.Required].AsBool;
      }
    }

    public bool HasCalculation
    {
      get
      {
        return BoundElement.Metadata[StandardRuntimeMetadata.HasCalculation].AsBool;
      }
    }

    public bool IsCalculated
    {
      get
      {
        return BoundElement.IsCalculated;
      }
    }

    public bool IsFlagged
    {
      get
      {
        return BoundElement.Metadata[StandardRuntimeMetadata.Estimated].AsBool;
      }
      set
      {
        BoundElement.Metadata[StandardRuntimeMetadata.Estimated] = value;
      }
    }

    public bool IsLocked
    {
      get
      {
        return BoundElement.Metadata[StandardRuntimeMetadata.Locked].AsBool;
      }
      set
      {
        BoundElement.Metadata[StandardRuntimeMetadata.Locked] = value;
        // IsReadOnly depends on IsLocked, so both notifications are needed for the view to
        // refresh.
        this.OnPropertyChanged("IsLocked");
        this.OnPropertyChanged("IsReadOnly");
      }
    }

    public Brush StatusHighlight
    {
      get
      {
        // The checks run in priority order, so a required cell that is also calculated shows red,
        // not yellow.
        if (IsRequired)
          return Brushes.Red;

        if (IsOverridden)
          return Brushes.LightGray;

        if (IsCalculated)
          return Brushes.Yellow;

        return Brushes.Black;
      }
    }

    public override string Value
    {
      get
      {
        return base.Value;
      }
      set
      {
        //  check if the new value corresponds to a CellValueItem.DisplayText
        //  if it does, replace it with the corresponding CellValueItem.Value
        var realValue = this.GetRealValue(value);
        var newValue = RuntimeValue.Empty;

        double number;
        // For example, "12.5" is stored as the number 12.5, while "abc" is stored as text.
        if (double.TryParse(realValue, out number))
        {
          newValue = RuntimeValue.Create(number);
        }
        else
        {
          newValue = RuntimeValue.Create(realValue);
        }

        // An unchanged value is skipped unless the cell is flagged, in which case the write still
        // goes ahead so the flag gets cleared.
        if (newValue.Equals(BoundElement.Value) && !IsFlagged)
        {
          return;
        }

        BoundElement.Value = newValue;

        if (IsFlagged)
          IsFlagged = false;
        BoundCellUpdated();
      }
    }

    private string GetRealValue(string value)
    {
      var list = this.CellValueList;
      if (list == null)
      {
        return value;
      }

      // When display texts repeat, the first match wins, and text that matches no item is returned
      // as typed.
      var item = list.Items.FirstOrDefault(v => v.DisplayText == value);
      if (item != null)
      {
        return item.Value;
      }
      return value;
    }
  }
}
