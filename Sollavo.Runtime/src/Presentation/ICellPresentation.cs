using Sollavo.Runtime.UniformIds;
using Proxy = Sollavo.Runtime.Presentation.Delta;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// Standard is zero, so an unset hint reads as Standard.
	/// </summary>
	public enum CellPresentationType
	{
		Standard = 0,
		Button,
		CheckBox,
		Graphic,
		Barcode,
		Dropdown,
		// A text element a user inserts on a sheet (023's Insert Text Field).
		String,
		// A cell that takes its value as typed, with no value list to pick from.
		Value
	}

	/// <summary>Describes the current state of a cell, Normal being the default but
	/// the other states control the settings of the cell to suit the current runtime mode.
	/// In favorite mode, User mode, etc.
	/// </summary>
	public enum CellPresentationLockState
	{
		/// <summary>
		/// Default state; Unlocked, Overridable and Locked adjust the cell to the current runtime mode.
		/// </summary>
		Normal,
		Unlocked,
		Overridable,
		Locked,
		/// <summary>
		/// A cell the program fills; the user does not edit it.
		/// </summary>
		System
	}

	/// <summary>
	/// Presentation of one cell; formats are shared through the form's unique cell format list.
	/// </summary>
	public interface ICellPresentation : INavigableByUniformId, IHasUniformId
	{
		/// <summary>
		/// For the isola programming model this is used to maintain the forms tab ordering for the C#
		/// classes. It never modifies it internally.
		/// </summary>
		int TabOrder { get; set; }

		ISheetPresentation Sheet { get; }
		ICellFormat CellFormat { get; }
		TextFormat TextFormat { get; }
		Sollavo.Runtime.Calculation.Formatting.ValueFormat ValueFormat { get; }

		// Integer bit flags, combined with cell presentation type if specified
		// Not used by the formbase classes, only by this interface's client of at least one.
		// Legacy from the original C++ days.
		CellPresentationType PresentationTypeHint { get; set; }

		// For DFAs should be null to indicate no binding exists
		IUniformId BoundCellId { get; set; }

		CellPresentationLockState LockState { get; set; }

		// PrivateDataType is just any object type to hang onto information.
		PrivateDataType PrivateData { get; set; }

		/// <summary>
		/// Does this presentation have any observable watchers? This is used to prevent creation of monitored objects
		/// for nothing.
		/// </summary>
		bool Watched { get; set; }

		/// <summary>
		/// idx must be a valid index into the owning form's cell formats.
		/// </summary>
		void SetCellFormatByIndex( int idx );
		void SetCellFormat( ICellFormat cellFormat );
		/// <summary>
		/// Applies only the parts of the delta it marks as set, leaving the rest of the current
		/// format.
		/// </summary>
		void ApplyCellFormat( Proxy.CellFormatDelta format );
		void ApplyTextFormat( Proxy.TextFormatDelta format );
		void ApplyValueFormat( Proxy.ValueFormatDelta format );

		/// <summary>
		/// Returns the formatted text for the cell if it has any and optionally creates it
		/// </summary>
		/// <param name="createIfNotFound">When true a formatted text instance is created for the cell</param>
		/// <returns>Returns null when createIfNotFound is false and no formatted text exists for the cell</returns>
		IFormattedText GetFormattedText( bool createIfNotFound );

		/// <summary>
		/// Removes the formatted text for the cell
		/// </summary>
		void ClearFormattedText();

		/// <summary>
		/// Numeric group tag; no grouping rule is enforced by this interface.
		/// </summary>
		int PresentationGroupId { get; set; }
	}
}
