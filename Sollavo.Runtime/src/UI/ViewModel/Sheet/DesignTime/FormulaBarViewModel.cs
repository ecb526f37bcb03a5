/*
 * Fills a formula bar from the selected cell. Setting Cell shows "=" plus the formula when the
 * cell has one, and otherwise shows the cell's value as text. It also makes the cell's name the
 * only entry in DefinedNames. A null cell shows a placeholder text and leaves DefinedNames as it
 * was.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UI.Views.Interactivity;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime
{
	public class FormulaBarViewModel : TextEditViewModelBase<FormulaBarViewModel>
	{
		private Structure.Forms.ICell _cell;
		private IList<string> _definedNames;

		public FormulaBarViewModel(SheetViewModel sheet) : base(sheet, new FormulaBarUiEventHandler())
		{

		}

		public Structure.Forms.ICell Cell
		{
			get { return _cell; }
			set
			{
				_cell = value;
				if (_cell != null)
				{
					Text = string.IsNullOrEmpty(_cell.Formula) ? GetValueText() : GetFormulaText();
					DefinedNames = new[] { (_cell.GetCellName()) };
				}
				else
				{
					Text = "<UNBOUND CELL>";
				}

				OnPropertyChanged("Cell");
			}
		}

		public IEnumerable<string> DefinedNames
		{
			get { return _definedNames; }
			private set
			{
				_definedNames = value.ToList();
				OnPropertyChanged("DefinedNames");
			}
		}

		private string GetValueText()
		{
			RuntimeValue value = _cell.Value;

			// Date values are shown with the short date format of the current culture, not in the
			// string form that AsString gives.
			if (value.IsDateTime)
				return value.AsDateTime.ToShortDateString();

			return value.AsString;
		}

		private string GetFormulaText()
		{
			return "=" + _cell.Formula;
		}
	}
}
