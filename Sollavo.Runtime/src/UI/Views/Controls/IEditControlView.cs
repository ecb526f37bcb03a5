/*
 * Drives in-place editing of a cell: begin, prepare, commit and cancel an edit, send it
 * characters, and read or set its text, selection, boolean value and edit display mode. BeginEdit
 * and CommitEdit return a bool result.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Interactivity;
using Sollavo.Runtime.UI.Views.Interactivity;

namespace Sollavo.Runtime.UI.Views.Controls
{
	public interface IEditControlView : IFocusable
	{
		bool BeginEdit(bool makeActive);
		void PrepareForCommit();
		bool CommitEdit();
		void CancelEdit();
		void EnterEditMode();
		void SendChar(char c);
		EditDisplayMode EditState { get; }
		void Relayout();
		string Text { get; set; }
		int SelectionStart { get; set; }
		int SelectionLength { get; set; }
		bool IsBooleanModel { get; }
		bool BooleanValue { get; set; }
		void SetValue(object value, bool forceUpdate = false);
		void RefreshValue();
		bool IsInvalidValue { get; }
	}
}
