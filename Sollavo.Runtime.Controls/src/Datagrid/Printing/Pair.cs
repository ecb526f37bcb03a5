/*
 * Mutable generic holder of a start value and an end value, both set in the constructor.
 */
namespace Sollavo.Runtime.Controls.Datagrid.Printing
{
	public class Pair<TStart, TEnd>
	{
		public Pair(TStart start, TEnd end)
		{
			Start = start;
			End = end;
		}

		public TStart Start { get; set; }
		public TEnd End { get; set; }
	}
}
