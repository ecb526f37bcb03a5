/*
 * Defines a total ordering over presentation objects as extension methods, each comparing fields
 * in a fixed priority and returning the first nonzero result. Composite types call down into
 * simpler ones: a cell compares its position, then its shared cell fields. Those shared fields
 * cover formats, bound id and formatted text, and the text comparison in turn checks the string
 * and then its format spans.
 */
using System;
using System.Diagnostics;
using Sollavo.Core;
using Sollavo.Core.Collections.Spans;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation
{
	using ReasonComparison = System.Collections.Generic.ComparisonDebug;

	public static class PresentationComparisionExtensions
	{
		[Conditional("DEBUG_COMPARISONS")]
		private static void Reason(object left, object right, string msg)
		{
			var reason = ReasonComparison.Enabled;
		}

		public static int CompareTo(this PointDimension p1, PointDimension p2)
		{
			// Orders by X, and Y only breaks ties.
			var compare = p1.X.CompareTo(p2.X);
			if (compare != 0)
				return compare;
			return p1.Y.CompareTo(p2.Y);
		}
		
		public static int CompareTo(this IGraphic x, IGraphic y)
		{
			// Graphics of different kinds order by kind alone; a same-kind pair goes to that
			// kind's own overload, and any other kind throws.
			var compare = x.GraphicType.CompareTo(y.GraphicType);
			if (compare != 0)
				return compare;
			switch (x.GraphicType)
			{

				case GraphicType.Text:
					compare = ((ITextGraphic)x).CompareTo((ITextGraphic)y);
					break;
				case GraphicType.Line:
					compare = ((ILineGraphic)x).CompareTo((ILineGraphic)y);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			
			if (compare != 0)
				return compare;

			return 0;
		}

		public static int CompareTo(this IFormatSpans<TextFormat> x, IFormatSpans<TextFormat> y)
		{
			// Each pair of spans goes through the IValueSpan<TextFormat> comparison below, so
			// spans order by format, then start, then length.
			return (x).CompareTo((y), (a, b) => a.CompareTo(b));
		}

		/// <summary>
		/// Compares two span lists span by span, in order, with the given comparison; the first
		/// pair that differs decides, and a list that is a prefix of the other sorts first.
		/// </summary>
		public static int CompareTo<T>(this ISpans<T> x, ISpans<T> y, Func<IValueSpan<T>, IValueSpan<T>, int> compare)
		{
			return x.Spans.SequenceCompare(y.Spans, compare);
		}

		public static int CompareTo(this ITextGraphic x, ITextGraphic y)
		{
			// Position decides first; only text graphics at the same position go on to compare
			// their text and spans.
			var compare = x.Position.CompareTo(y.Position);
			if (compare != 0)
				return compare;
			compare = x.CompareTo((IFormattedText)y);
			if (compare != 0)
				return compare;

			return 0;
		}

		public static int CompareTo(this IValueSpan<TextFormat> x, IValueSpan<TextFormat> y)
		{
			var compare = x.Value.CompareTo(y.Value);
			if (compare != 0)
				return compare;
			compare = x.Start.CompareTo(y.Start);
			if (compare != 0)
				return compare;
			compare = x.Length.CompareTo(y.Length);
			if (compare != 0)
				return compare;

			return 0;
		}

		public static int CompareTo(this ILineGraphic x, ILineGraphic y)
		{
			// The ordering keys are start point, end point, color, then width.
			var compare = x.From.CompareTo(y.From);
			if (compare != 0)
				return compare;
			compare = x.To.CompareTo(y.To);
			if (compare != 0)
				return compare;
			compare = x.Color.CompareTo(y.Color);
			if (compare != 0)
				return compare;
			compare = x.Width.CompareTo(y.Width);
			if (compare != 0)
				return compare;
			return 0;
		}
		
		public static int CompareTo(this IMatrixCellPresentation x, IMatrixCellPresentation y)
		{
			// Merge data is compared before the shared cell fields, so two cells at one position
			// that differ only in merge state never reach the text comparison.
			var compare = x.CellPosition.CompareTo(y.CellPosition);
			if (compare != 0)
				return compare;
			compare = x.IsMerged.CompareTo(y.IsMerged);
			if (compare != 0)
				return compare;
			compare = x.MergedRange.CompareTo(y.MergedRange);
			if (compare != 0)
				return compare;
			compare = x.CompareTo((ICellPresentation)y);
			if (compare != 0)
				return compare;

			return 0;
		}

		public static int CompareTo(this RectDimension x, RectDimension y)
		{
			// Compares the top edge, then the left edge, then the size; a rectangle with the same
			// top but a smaller left sorts first.
			var compare = x.Top.CompareTo(y.Top);
			if (compare != 0)
				return compare;
			compare = x.Left.CompareTo(y.Left);
			if (compare != 0)
				return compare;
			compare = x.Width.CompareTo(y.Width);
			if (compare != 0)
				return compare;
			compare = x.Height.CompareTo(y.Height);
			return compare;
		}

		public static int CompareTo(this IPositionedCellPresentation x, IPositionedCellPresentation y)
		{
			var compare = x.Position.CompareTo(y.Position);
			if (compare != 0)
				return compare;
			compare = x.CompareTo((ICellPresentation)y);
			if (compare != 0)
				return compare;

			return 0;
		}

		public static int CompareTo(this ICellPresentation x, ICellPresentation y)
		{
			// Tab order and group id come first, then the three formats, then the bound id and
			// finally the displayed text.
			var compare = x.TabOrder.CompareTo(y.TabOrder);
			if (compare != 0)
				return compare;
			compare = x.PresentationGroupId.CompareTo(y.PresentationGroupId);
			if (compare != 0)
				return compare;
			compare = x.CellFormat.CompareTo(y.CellFormat);
			if (compare != 0)
				return compare;
			compare = x.TextFormat.CompareTo(y.TextFormat);
			if (compare != 0)
				return compare;
			compare = x.ValueFormat.CompareTo(y.ValueFormat);
			if (compare != 0)
				return compare;
			// When only x lacks a bound id it sorts first; when both lack one, this step is
			// skipped.
			if (x.BoundCellId != null || y.BoundCellId != null)
			{
				if (x.BoundCellId == null)
					return -1;

				compare = x.BoundCellId.CompareTo(y.BoundCellId);
				if (compare != 0)
					return compare;
			}
			
			{
				var xText = x.GetFormattedText(false);
				var yText = y.GetFormattedText(false);
				// A missing text sorts before a present one, and two missing texts count as equal.
				if (xText == null || yText == null)
					compare = ReferenceEquals(xText, yText)
						? 0
						: yText == null
							? 1
							: -1;
				else
					compare = xText.CompareTo(yText);
				if (compare != 0)
					return compare;
			}

			return 0;
		}

		public static int CompareTo(this IFormattedText x, IFormattedText y)
		{
			// The plain string decides first; format spans only break ties between identical
			// strings.
			var compare = x.Text.CompareTo(y.Text);
			if (compare != 0)
				return compare;
			compare = x.Formatting.CompareTo(y.Formatting);
			if (compare != 0)
				return compare;
			return 0;
		}
	}
}
