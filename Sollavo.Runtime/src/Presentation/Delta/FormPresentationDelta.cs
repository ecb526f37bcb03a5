/*
 * Collects form-level presentation changes: an optional name, default formats for cells, values,
 * text, columns and rows, and an optional array of per-sheet deltas. The constructor starts each
 * of these Optional members Empty.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System.Runtime.Serialization;
	using Sollavo.Core;

	[DataContract]
	public class FormPresentationDelta {
		/// <summary>
		/// The members are assigned through Optional.CreateEmpty here, while other delta types use
		/// Optional&lt;T&gt;.Empty. Both leave the member without a value.
		/// </summary>
		public FormPresentationDelta() {
			Name = Optional.CreateEmpty<string>();
			DefaultCellFormat = Optional.CreateEmpty<Delta.CellFormatDelta>();
			DefaultValueFormat = Optional.CreateEmpty<ValueFormatDelta>();
			DefaultTextFormat = Optional.CreateEmpty<TextFormatDelta>();
			DefaultColFormat = Optional.CreateEmpty<ColFormatDelta>();
			DefaultRowFormat = Optional.CreateEmpty<RowFormatDelta>();
			Sheets = Optional.CreateEmpty<SheetPresentationDelta[]>();
		}

		[DataMember(Order=1)]
		public Optional<string> Name { get; set; }
		[DataMember(Order=2)]
		public Optional<CellFormatDelta> DefaultCellFormat { get; set; }
		[DataMember(Order=3)]
		public Optional<ValueFormatDelta> DefaultValueFormat { get; set; }
		[DataMember(Order=4)]
		public Optional<TextFormatDelta> DefaultTextFormat { get; set; }
		[DataMember(Order=5)]
		public Optional<ColFormatDelta> DefaultColFormat { get; set; }
		[DataMember(Order=6)]
		public Optional<RowFormatDelta> DefaultRowFormat { get; set; }
		/// <summary>
		/// Each element carries the changes for one sheet, identified by its own Id.
		/// </summary>
		[DataMember(Order=7)]
		public Optional<SheetPresentationDelta[]> Sheets { get; set; }
    }
}
