/*
 * Defines read-only cell presentation: a border with color, style and size, and a cell format with
 * alignment, wrapping, print options, a background pattern and four borders. ICellFormatDelta is
 * the writable counterpart and carries the same attributes plus a Flags value. Each
 * CellFormatDeltaFlags bit in Flags names one of those attributes, so a delta can describe a
 * partial set of them. The other enums are DataContract types with every member marked EnumMember,
 * so they take part in data-contract serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using Sollavo.Core;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Delta;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// Readonly as ICellBorder, represents cell border settings.
	/// </summary>
	public interface ICellBorder : IEquatable<ICellBorder>, IComparable<ICellBorder>
	{
		Color Color { get; }
		CellBorderStyle Style { get; }
		int Size { get; }
	}

	/// <summary>
	/// Readonly as CellFormat, represents cell presentational attributes.
	/// </summary>
	public interface ICellFormat : IComparable<ICellFormat>, IEquatable<ICellFormat>
	{
		/// <summary>
		/// Index is the only ICellFormat member with no matching property in ICellFormatDelta and
		/// no bit in CellFormatDeltaFlags.
		/// </summary>
		int Index { get; }
		HorizontalAlignment HorizontalAlignment { get; }
		VerticalAlignment VerticalAlignment { get; }
		bool WordWrap { get; }

		bool OcrAlignment { get; }
		bool IgnoreBackgroundForPrint { get; }

		Color PatternBackgroundColor { get; }
		Color PatternForegroundColor { get; }
		CellPatternStyle PatternStyle { get; }

		ICellBorder LeftBorder { get; }
		ICellBorder RightBorder { get; }
		ICellBorder TopBorder { get; }
		ICellBorder BottomBorder { get; }
	}

	/// <summary>
	/// Cell border settings.
	/// </summary>
	[DataContract]
	public enum CellBorderStyle
	{
		/// <summary>
		/// Members have implicit values starting at 0, so None is 0 and ThinDot is 8.
		/// </summary>
		[System.Runtime.Serialization.EnumMember]
		None,
		[System.Runtime.Serialization.EnumMember]
		ThinSolid,
		[System.Runtime.Serialization.EnumMember]
		MediumSolid,
		[System.Runtime.Serialization.EnumMember]
		ThickSolid,
		[System.Runtime.Serialization.EnumMember]
		Double,
		[System.Runtime.Serialization.EnumMember]
		Hair,
		[System.Runtime.Serialization.EnumMember]
		ThinDash,
		[System.Runtime.Serialization.EnumMember]
		MediumDash,
		[System.Runtime.Serialization.EnumMember]
		ThinDot
	}

	/// <summary>
	/// Each attribute has its own bit, so values combine with bitwise OR. For example, HasWordWrap
	/// | HasTopBorder gives 0x0004 | 0x0100 = 0x0104. HasNone, which is zero, names no attribute.
	/// </summary>
	[Flags]
	public enum CellFormatDeltaFlags
	{
		HasNone = 0x0000,
		HasHorizontalAlignment = 0x0001,
		HasVerticalAlignment = 0x0002,
		HasWordWrap = 0x0004,
		HasPatternBackgroundColor = 0x0008,
		HasPatternForegroundColor = 0x0010,
		HasPatternStyle = 0x0020,
		HasLeftBorder = 0x0040,
		HasRightBorder = 0x0080,
		HasTopBorder = 0x0100,
		HasBottomBorder = 0x0200,
		HasOcrAlignment = 0x0400,
		/// <summary>
		/// There are twelve bits in all, from 0x0001 to 0x0800, one for each settable attribute of
		/// ICellFormatDelta.
		/// </summary>
		HasIgnoreBackgroundForPrint = 0x0800
	}

	/// <summary>
	/// Members have implicit values, so None is 0, Solid is 1, and ExcelPattern1 through
	/// ExcelPattern17 follow as 2 through 18.
	/// </summary>
	[DataContract]
	public enum CellPatternStyle
	{
		[System.Runtime.Serialization.EnumMember]
		None,
		[System.Runtime.Serialization.EnumMember]
		Solid,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern1,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern2,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern3,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern4,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern5,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern6,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern7,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern8,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern9,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern10,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern11,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern12,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern13,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern14,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern15,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern16,
		[System.Runtime.Serialization.EnumMember]
		ExcelPattern17
	}

	/// <summary>
	/// This enum is not marked Flags and has no explicit values: Left is 0, Center 1,
	/// CenterAcrossCells 2, General 3 and Right 4.
	/// </summary>
	[DataContract]
	public enum HorizontalAlignment
	{
		[System.Runtime.Serialization.EnumMember]
		Left,
		[System.Runtime.Serialization.EnumMember]
		Center,
		[System.Runtime.Serialization.EnumMember]
		CenterAcrossCells,
		[System.Runtime.Serialization.EnumMember]
		General,
		[System.Runtime.Serialization.EnumMember]
		Right
	}

	/// <summary>
	/// Holds every member of ICellFormat except Index, each made settable.
	/// </summary>
	public interface ICellFormatDelta
	{
		/// <summary>
		/// Each bit name matches one property below, for example HasWordWrap for WordWrap and
		/// HasLeftBorder for LeftBorder.
		/// </summary>
		CellFormatDeltaFlags Flags { get; }
		HorizontalAlignment HorizontalAlignment { get; set; }
		VerticalAlignment VerticalAlignment { get; set; }
		bool WordWrap { get; set; }
		bool OcrAlignment { get; set; }
		bool IgnoreBackgroundForPrint { get; set; }
		Color PatternBackgroundColor { get; set; }
		Color PatternForegroundColor { get; set; }
		CellPatternStyle PatternStyle { get; set; }
		ICellBorder LeftBorder { get; set; }
		ICellBorder RightBorder { get; set; }
		ICellBorder TopBorder { get; set; }
		ICellBorder BottomBorder { get; set; }
	}
}
