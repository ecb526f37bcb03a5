/*
 * Extension helpers for cell formats: a bit-packed hash, merging a partial delta into a format,
 * turning a format back into a delta, and three ways of resolving horizontal alignment. The
 * alignment helpers share one rule for General alignment, under which the value's type chooses the
 * side. They differ in whether they look inside enhanced values and in where booleans go.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Collections.Spans;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation.Delta;
using Sollavo.Runtime.Presentation.Standard;
using TextAlignment = System.Windows.TextAlignment;

namespace Sollavo.Runtime.Presentation
{
	public static class PresentationExtensions
	{
		public static int ComputeHashCode(this ICellFormat format)
		{
            // Packs horizontal alignment, vertical alignment, word wrap and pattern style into one
            // int. With horizontal 2, vertical 1, wrap on and pattern 0, this gives
            // ((2<<3|1)<<1|1)<<5 = 1120.
            var hashCode = (((int)format.HorizontalAlignment
                          << 3 | (int)format.VerticalAlignment)
                         << 1 | (format.WordWrap ? 1 : 0))
                        << 5 | (int)format.PatternStyle;

            // Each border style takes four bits: right in bits 0-3, left in 4-7, top in 8-11 and
            // bottom in 12-15.
            uint borderHash = (((uint)format.RightBorder.Style)
                              | ((uint)format.LeftBorder.Style << 4)
                              | ((uint)format.TopBorder.Style << 8)
                              | ((uint)format.BottomBorder.Style << 12));

            // Moves the alignment bits above the 16 border bits; a left shift drops whatever
            // passes bit 31.
            hashCode = (hashCode << 16) | (int)borderHash;

            // Packs the red channels of the four border colors, one per byte. Only red enters the
            // hash, so borders that differ only in green or blue leave this part unchanged.
            var borderColorsr = format.RightBorder.Color.Red 
                               | format.LeftBorder.Color.Red << 8 
                               | format.TopBorder.Color.Red << 16 
                               | format.BottomBorder.Color.Red << 24;

            // The two pattern colors enter as the product of the background's Bgr value and the
            // foreground's Rgb value.
            return hashCode ^ borderColorsr ^ (int)(format.PatternBackgroundColor.Bgr 
                                                      * format.PatternForegroundColor.Rgb);
		}

		public static ICellFormat ApplyDelta(
			this ICellFormat original,
			CellFormatDelta delta)
		{
			// A null delta, or one flagged HasNone, gives null rather than the original format.
			if (delta == null ||
			    (delta.Flags & CellFormatDeltaFlags.HasNone) != 0)
			{
				return null;
			}
			// Each field comes from the delta only when its Has flag is set, and otherwise from
			// the original. The arguments must stay in the order of the CellFormat constructor.
			return new CellFormat(
				(delta.Flags & CellFormatDeltaFlags.HasHorizontalAlignment) != 0
					? delta.HorizontalAlignment
					: original.HorizontalAlignment,
				(delta.Flags & CellFormatDeltaFlags.HasVerticalAlignment) != 0
					? delta.VerticalAlignment
					: original.VerticalAlignment,
				(delta.Flags & CellFormatDeltaFlags.HasWordWrap) != 0
					? delta.WordWrap
					: original.WordWrap,
				(delta.Flags & CellFormatDeltaFlags.HasOcrAlignment) != 0
					? delta.OcrAlignment
					: original.OcrAlignment,
				(delta.Flags & CellFormatDeltaFlags.HasIgnoreBackgroundForPrint) != 0
					? delta.IgnoreBackgroundForPrint
					: original.IgnoreBackgroundForPrint,
				(delta.Flags & CellFormatDeltaFlags.HasTopBorder) != 0 
					? delta.TopBorder
					: original.TopBorder,
				(delta.Flags & CellFormatDeltaFlags.HasLeftBorder) != 0 
					? delta.LeftBorder
					: original.LeftBorder,
				(delta.Flags & CellFormatDeltaFlags.HasBottomBorder) != 0 
					? delta.BottomBorder
					: original.BottomBorder,
				(delta.Flags & CellFormatDeltaFlags.HasRightBorder) != 0 
					? delta.RightBorder
					: original.RightBorder,
				(delta.Flags & CellFormatDeltaFlags.HasPatternStyle) != 0
					? delta.PatternStyle
					: original.PatternStyle,
				(delta.Flags & CellFormatDeltaFlags.HasPatternForegroundColor) != 0
					? delta.PatternForegroundColor
					: original.PatternForegroundColor,
				(delta.Flags & CellFormatDeltaFlags.HasPatternBackgroundColor) != 0
					? delta.PatternBackgroundColor
					: original.PatternBackgroundColor);
		}

		public static CellFormatDelta ToDelta(this ICellFormat format)
		{
			// Sets no Flags, so what those fields carry depends on CellFormatDelta itself.
			return new CellFormatDelta
			{
				HorizontalAlignment = format.HorizontalAlignment,
				VerticalAlignment = format.VerticalAlignment,
				WordWrap = format.WordWrap,
				OcrAlignment = format.OcrAlignment,
				PatternBackgroundColor = format.PatternBackgroundColor,
				PatternForegroundColor = format.PatternForegroundColor,
				PatternStyle = format.PatternStyle,
				IgnoreBackgroundForPrint = format.IgnoreBackgroundForPrint,
				LeftBorder = format.LeftBorder,
				RightBorder = format.RightBorder,
				TopBorder = format.TopBorder,
				BottomBorder = format.BottomBorder,
			};
		}


		public static TextAlignment TextAlignmentForCellFormat(
			this ICellFormat cellFormat, Variant value)
		{
			// Under General alignment the value decides, and an enhanced value is unwrapped one
			// level before its type is checked.
			if (cellFormat.HorizontalAlignment == HorizontalAlignment.General)
			{
				if (value.IsEnhancedValue)
					return GetHorizontalAlignment(value.AsEnhancedValue.Value);
				else
					return GetHorizontalAlignment(value);
			}

			// Explicit alignments map directly, with CenterAcrossCells drawn as centered; any
			// other value throws.
			switch (cellFormat.HorizontalAlignment)
			{
				case HorizontalAlignment.Left:
					return TextAlignment.Left;
				case HorizontalAlignment.Center:
				case HorizontalAlignment.CenterAcrossCells:
					return TextAlignment.Center;
				case HorizontalAlignment.Right:
					return TextAlignment.Right;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private static TextAlignment GetHorizontalAlignment(Variant value)
		{
			// Numbers and booleans align right; strings and every other type align left.
			switch (value.ValueType)
			{
				case VariantTypeInfo.Int32:    
				case VariantTypeInfo.Double: 
				case VariantTypeInfo.Decimal:
					return TextAlignment.Right;
				case VariantTypeInfo.Boolean:
					return TextAlignment.Right; //For some reason excel aligns bools as if they are numbers.
				case VariantTypeInfo.String:   
					return TextAlignment.Left;
				default :
					return TextAlignment.Left;
			}
		}

		public static System.Windows.HorizontalAlignment HorizontalAlignmentForCellFormat(
			this ICellFormat cellFormat, Variant value)
		{
			// Unlike TextAlignmentForCellFormat, this does not unwrap an enhanced value, so such a
			// value takes the default Left branch.
			if (cellFormat.HorizontalAlignment == HorizontalAlignment.General)
			{
				switch (value.ValueType)
				{
					case VariantTypeInfo.Int32:    
					case VariantTypeInfo.Double: 
					case VariantTypeInfo.Decimal:
						return System.Windows.HorizontalAlignment.Right;
					case VariantTypeInfo.Boolean:
						return System.Windows.HorizontalAlignment.Right; //For some reason excel aligns bools as if they are numbers.
					case VariantTypeInfo.String:   
						return System.Windows.HorizontalAlignment.Left;
					default :
						return System.Windows.HorizontalAlignment.Left;
				}
			}

			switch (cellFormat.HorizontalAlignment)
			{
				case HorizontalAlignment.Left:
					return System.Windows.HorizontalAlignment.Left;
				case HorizontalAlignment.Center:
				case HorizontalAlignment.CenterAcrossCells:
					return System.Windows.HorizontalAlignment.Center;
				case HorizontalAlignment.Right:
					return System.Windows.HorizontalAlignment.Right;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public static HorizontalAlignment HorizontalAlignmentResolveGeneral(
			this ICellFormat cellFormat, Variant value)
		{
			// Resolves only General; any explicit alignment, including CenterAcrossCells, is
			// returned unchanged.
			if (cellFormat.HorizontalAlignment == HorizontalAlignment.General)
			{
				var valueType = value.ValueType;
				// Unwraps one level, so a wrapped Double still resolves to Right.
				if (valueType == VariantTypeInfo.EnhancedValue)
					valueType = value.AsEnhancedValue.Value.ValueType;
				switch (valueType)
				{
					case VariantTypeInfo.Int32:    
					case VariantTypeInfo.Double: 
					case VariantTypeInfo.Decimal:
						return HorizontalAlignment.Right;
					case VariantTypeInfo.Boolean:
						// Booleans are centered here, whereas the two System.Windows mappings
						// above put them on the right.
						return HorizontalAlignment.Center;
					case VariantTypeInfo.String:   
						return HorizontalAlignment.Left;
					default :
						return HorizontalAlignment.Left;
				}
			}
			else
			{
				return cellFormat.HorizontalAlignment;
			}
		}
	}
}
