/*
 * Describes one sheet's presentation changes, keyed by a string Id. The Optional members cover
 * name, index, size, row and column format spans, matrix cells, positioned cells, text, lines and
 * merged ranges. Empty resets every Optional member but keeps the Id.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System;
	using System.Runtime.Serialization;
	using Sollavo.Core;
	using Sollavo.Core.Layout;
	using Sollavo.Core.Matrix;

	[DataContract]
	public class SheetPresentationDelta : IIdentifiable<string> {
		/// <summary>
		/// Chains to the id constructor with String.Empty, so Id is never null after default
		/// construction.
		/// </summary>
		public SheetPresentationDelta() : this(String.Empty) {}
		/// <summary>
		/// Id is assigned before Empty runs, and Empty never touches it, so the id survives both
		/// construction and later resets.
		/// </summary>
		public SheetPresentationDelta(string id) {
			Id = id;
			Empty();
		}

		/// <summary>
		/// Id is a plain string rather than an Optional, so it is written on every serialization
		/// and identifies the sheet through IIdentifiable.
		/// </summary>
		[DataMember(Order=1)]
		public string Id { get; set; }
		[DataMember(Order=2)]
		public Optional<string> Name { get; set; }
		[DataMember(Order=3)]
		public Optional<int> Index { get; set; }
		[DataMember(Order=4)]
		public Optional<Dimension> Height { get; set; }
		[DataMember(Order=5)]
		public Optional<Dimension> Width { get; set; }
		/// <summary>
		/// Row and column format changes are expressed as spans, each range carrying one format
		/// delta.
		/// </summary>
		[DataMember(Order=6)]
		public Optional<SpansDelta<RowFormatDelta>> RowFormats { get; set; }
		[DataMember(Order=7)]
		public Optional<SpansDelta<ColFormatDelta>> ColFormats { get; set; }
		/// <summary>
		/// Cell changes for the sheet's matrix. Its ItemChanges builds a matrix over the full sheet
		/// from CellChanges.
		/// </summary>
		[DataMember(Order=8)]
		public Optional<MatrixCellDelta> SpreadsheetCells { get; set; }
		[DataMember(Order=9)]
		public Optional<PositionedCellDelta> PositionedCells { get; set; }
		[DataMember(Order=10)]
		public Optional<TextPresentationDelta[]> Text { get; set; }
		[DataMember(Order=11)]
		public Optional<LinePresentationDelta[]> Lines { get; set; }
		[DataMember(Order=12)]
		public Optional<MatrixRange[]> MergedRanges { get; set; }

		/// <summary>
		/// Resets the eleven Optional members to Empty and returns this; Id is kept.
		/// </summary>
		public SheetPresentationDelta Empty() {
			Name = Optional.CreateEmpty<string>();
			Index = Optional.CreateEmpty<int>();
			Height = Optional.CreateEmpty<Dimension>();
			Width = Optional.CreateEmpty<Dimension>();
			RowFormats = Optional.CreateEmpty<SpansDelta<RowFormatDelta>>();
			ColFormats = Optional.CreateEmpty<SpansDelta<ColFormatDelta>>();
			SpreadsheetCells = Optional.CreateEmpty<MatrixCellDelta>();
			PositionedCells = Optional.CreateEmpty<PositionedCellDelta>();
			Text = Optional.CreateEmpty<TextPresentationDelta[]>();
			Lines = Optional.CreateEmpty<LinePresentationDelta[]>();
			MergedRanges = Optional.CreateEmpty<MatrixRange[]>();
			return this;
		}
    }
}
