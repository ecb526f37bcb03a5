using Sollavo.Core.Matrix;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// A cell placed in the sheet grid, with its row, column and merge state.
	/// </summary>
	public interface IMatrixCellPresentation : ICellPresentation, INavigableByUniformId, IHasUniformId
	{
		/// <summary>
		/// Is this cell the start of a merge range? That is, is cellFormat the
		/// head of a range of cells which are merged. 
		/// </summary>
		new bool IsMergedHead { get; }

		/// <summary>
		/// IsMerged is true for every cell inside a merged range; IsMergedHead only for its first
		/// cell.
		/// </summary>
		bool IsMerged { get; }
		MatrixRange MergedRange { get; }

		ColFormat Column { get; }
		RowFormat Row { get; }
		MatrixPos CellPosition { get; }
	}
}
