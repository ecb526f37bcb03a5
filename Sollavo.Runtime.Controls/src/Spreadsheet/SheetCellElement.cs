/*
 * Adapts a spreadsheet cell view to its bound element. It reads calculated, overridden and locked
 * state from that element, freezes assigned backgrounds, and writes edited text back as a number
 * or as text.
 */
namespace Sollavo.Runtime.Controls.Spreadsheet;

using System.Windows.Media;
using Core.Metadata;
using Core.Values;
using Presentation.Layout;
using Structure.Forms.Client;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

public class SheetCellElement : CellElement
{
	public SheetCellElement(SheetViewModel sheet, ILayedOutCell cell) : base(sheet, cell) {}

	public virtual bool IsCalculated => BoundElement != null && BoundElement.IsCalculated;

	public virtual bool IsOverridden => BoundElement != null && BoundElement.IsOverridden;

	public virtual bool IsLocked => BoundElement != null &&
		BoundElement.Metadata.GetValueOrDefault(StandardRuntimeMetadata.Locked, Variant.False).AsBool;

	/// <summary>
	/// Read-only when the cell is unbound, or when it is calculated and not overridden. Locked
	/// state plays no part here.
	/// </summary>
	public override bool IsReadOnly => BoundElement == null || (IsCalculated && !IsOverridden);

	public override Brush Background
	{
		get => base.Background;
		set
		{
			base.Background = value;

			// Freezing only brushes that report CanFreeze avoids an exception from those that
			// cannot be frozen.
			if(value != null && value.CanFreeze)
			{
				base.Background.Freeze();
			}

			OnPropertyChanged(nameof(Background));
		}
	}

	public override string Value
	{
		get => base.Value;
		set
		{
			// For example, "3.5" is stored as a number and "abc" as text. Parsing uses the current
			// culture.
			if(double.TryParse(value, out var doubleValue))
			{
				BoundElement.Value = Calculation.Values.RuntimeValue.Create(doubleValue);
			}
			else
			{
				BoundElement.Value = Calculation.Values.RuntimeValue.Create(value);
			}

			OnPropertyChanged(nameof(Value));
		}
	}
}
