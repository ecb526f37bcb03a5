namespace Sollavo.Core.Matrix
{
	/// <summary>
	/// What a cell factory learns about the row it makes a cell for: the matrix and the row's
	/// number.
	/// </summary>
	public interface IMatrixRowContext<out TMatrix>
	{
		TMatrix Matrix { get; }

		int RowNumber { get; }
	}
}
