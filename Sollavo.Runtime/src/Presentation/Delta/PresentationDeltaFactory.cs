/*
 * Creates each presentation delta type through its constructor, so every result starts in that
 * constructor's reset state. The factory holds no state, and each call returns a new instance.
 * CreateSheetPresentationDelta is the only method that takes an argument, the sheet id.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	public class PresentationDeltaFactory {
		public CellFormatDelta CreateCellFormatDelta() {
			return new CellFormatDelta();
		}

		public CellPresentationDelta CreateCellPresentationDelta() {
			return new CellPresentationDelta();
		}

		public FormattedTextDelta CreateFormattedTextDelta() {
			return new FormattedTextDelta();
		}

		public FormPresentationDelta CreateFormPresentationDelta() {
			return new FormPresentationDelta();
		}

		public MatrixCellPresentationDelta CreateMatrixCellPresentationDelta() {
			return new MatrixCellPresentationDelta();
		}

		/// <summary>
		/// The id is passed through to the constructor unchecked; Empty afterwards does not clear
		/// it.
		/// </summary>
		public SheetPresentationDelta CreateSheetPresentationDelta(string id) {
			return new SheetPresentationDelta(id);
		}

		public PositionedCellPresentationDelta CreatePositionedCellPresentationDelta() {
			return new PositionedCellPresentationDelta();
		}

		public LinePresentationDelta CreateLinePresentationDelta() {
			return new LinePresentationDelta();
		}

		/// <summary>
		/// Returns a ColFormatDelta whose Width and Hidden are both Empty.
		/// </summary>
		public ColFormatDelta CreateColumnFormatDelta() {
			return new ColFormatDelta();
		}

		public RowFormatDelta CreateRowFormatDelta() {
			return new RowFormatDelta();
		}

		/// <summary>
		/// Each call builds a fresh instance, so changes to one delta never reach another.
		/// </summary>
		public TextFormatDelta CreateTextFormatDelta() {
			return new TextFormatDelta();
		}

		public TextPresentationDelta CreateTextPresentationDelta() {
			return new TextPresentationDelta();
		}

		public ValueFormatDelta CreateValueFormatDelta() {
			return new ValueFormatDelta();
		}
	}
}
