/*
 * Pairs a formula string with a matrix cell from the form structure.
 */
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Controls.Diagnostics
{
	public interface IWatchedCell
	{
		string Formula    { get; }
		ICell  MatrixCell { get; }
	}
}
