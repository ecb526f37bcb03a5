/*
 * Table element for one cell: the base adapter wraps the cell data, and this type adds the fixed
 * row and column position it was read from.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Calculation.Values.Tables
{
	public class TableElementAdapter : RuntimeElementAdapter, ITableElement
	{
		private readonly MatrixPos _position;

		public TableElementAdapter(ICellData data, MatrixPos position) : base(data)
		{
			_position = position;
		}

		#region ITableElement implementation

		public MatrixPos Pos => _position;

		#endregion

	}
}
