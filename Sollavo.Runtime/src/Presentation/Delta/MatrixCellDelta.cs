namespace Sollavo.Runtime.Presentation.Delta {
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Sollavo.Core;
	using Sollavo.Core.Matrix;
	using Sollavo.Runtime.Structure.Forms;
	using Sollavo.Runtime.Structure.Forms.Common;

	/// <summary>
	/// Spreadsheet-cell changes for a sheet. Each cell change carries its own position.
	/// </summary>
	[DataContract]
	public class MatrixCellDelta : IValueMatrixDelta<MatrixCellPresentationDelta> {
		[DataMember(Order=1)]
		public Optional<ValueMatrixGeometryDelta[]> GeometryChanges { get; set; }
		[DataMember(Order=2)]
		public Optional<MatrixCellPresentationDelta[]> CellChanges { get; set; }

		[IgnoreDataMember]
		public IMatrix<MatrixCellPresentationDelta> ItemChanges {
			get {
				// Builds a matrix keyed by each change's CellPosition over the full sheet. Cell
				// changes that hold no value give an empty matrix.
				return (CellChanges.HasValue ? CellChanges.Value : new MatrixCellPresentationDelta[0]).ToMatrix(mcd => mcd.CellPosition, SpreadsheetConstants.FullSheet);
			}
		}

		public void AddGeometryChange(ValueMatrixGeometryDelta change) {
			throw new InvalidOperationException();
		}

		public MatrixCellDelta Empty() {
			GeometryChanges = Optional<ValueMatrixGeometryDelta[]>.Empty;
			CellChanges = Optional<MatrixCellPresentationDelta[]>.Empty;
			return this;
		}

		[IgnoreDataMember]
		IEnumerable<ValueMatrixGeometryDelta> IValueMatrixDelta<MatrixCellPresentationDelta>.GeometryChanges {
			// Falls back to an empty sequence when the property reference is null or holds no value.
			get { return !ReferenceEquals(GeometryChanges, null) && GeometryChanges.HasValue ? GeometryChanges.Value : Enumerable.Empty<ValueMatrixGeometryDelta>(); }
		}
    }
}
