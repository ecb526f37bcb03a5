using System;
using System.Windows;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// A Form is the part of a printed form outside of PDF.
	/// </summary>
	public interface IFormPresentation : INavigable<string>, INavigableByUniformId, IEquatable<IFormPresentation>, IHasMetadata
	{
		/// <summary>
		/// Identity key used when navigating forms by name.
		/// </summary>
		string Name { get; set; }

		ICellFormat DefaultCellFormat { get; }
		Sollavo.Runtime.Calculation.Formatting.ValueFormat DefaultValueFormat { get; }
		TextFormat DefaultTextFormat { get; }
		RowFormat DefaultRowFormat { get; }
		ColFormat DefaultColFormat { get; }

		void SetDefaultTextFormat( TextFormat format );
		void SetDefaultValueFormat( Calculation.Formatting.ValueFormat format );
		void SetDefaultRowFormat( RowFormat format );
		void SetDefaultColFormat( ColFormat format );

		IItemProvider<string, ISheetPresentation> Sheets { get; }

		/// <summary>
		/// Reorders sheets; newPosition is a position in the Sheets order.
		/// </summary>
		void MoveSheet( string name, int newPosition );

		/// <summary>
		/// The number of cell presentation unique formats in this form.
		/// </summary>
		int CellFormatCount { get; }

		/// <summary>
		/// Returns the cell presentation format with the given index.
		/// </summary>
		/// <param name="formatIndex"></param>
		/// <returns></returns>
		ICellFormat GetCellFormatByIndex(int formatIndex);

		/// <summary>
		/// Adds the cell presentation format to the form if it is new, and returns the same format if 
		/// it is not. The FormatIndex is set if the format is new.
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		ICellFormat AddUniqueCellFormat(ICellFormat format);

		/// <summary>
		/// Creates a localized presentation format from an existing objects
		/// </summary>
		/// <param name="existing"></param>
		/// <returns></returns>
		ICellFormat CreateLocalCellFormat(ICellFormat existing);

		/// <summary>
		/// Returns an applied format from an existing format and a delta
		/// </summary>
		/// <param name="existing"></param>
		/// <param name="toApply"></param>
		/// <returns></returns>
		ICellFormat CreateAppliedCellFormat(ICellFormat existing, ICellFormatDelta toApply);

		/// <summary>
		/// Returns an applied format from an existing format and a delta
		/// </summary>
		/// <param name="existing"></param>
		/// <param name="toApply"></param>
		/// <returns></returns>
		TextFormat CreateAppliedTextFormat(TextFormat existing, Runtime.Presentation.Delta.TextFormatDelta toApply);

		/// <summary>
		/// Returns an applied format from an existing format and a delta
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		Sollavo.Runtime.Calculation.Formatting.ValueFormat CreateAppliedValueFormat(Runtime.Presentation.Delta.ValueFormatDelta other);

		/// <summary>
		/// Both collections are appended to through the Add methods rather than replaced.
		/// </summary>
		System.Collections.Generic.IEnumerable<WatermarkPresentation> Watermarks { get; }
		void AddWatermarks(System.Collections.Generic.IEnumerable<WatermarkPresentation> watermarks);

		System.Collections.Generic.IEnumerable<DropTable> DropTables { get; }
		void AddDropTables(System.Collections.Generic.IEnumerable<DropTable> dropTables);

	}

	/// <summary>
	/// Builds an empty form presentation with the given name.
	/// </summary>
	public interface IFormPresentationFactory
	{
		IFormPresentation Create(String name);
	}
}
