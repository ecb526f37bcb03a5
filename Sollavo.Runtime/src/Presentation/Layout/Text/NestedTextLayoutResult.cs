/*
 * Accumulates per-line text metrics into block totals, and defines an immutable triple of height,
 * width and descent for measured text.
 */
using System.Collections.Generic;
using System.Windows;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout.Text
{
	public class TextBlockWithMetrics
	{
		private readonly IList<TextLineWithMetrics> _lines;

		public IEnumerable<TextLineWithMetrics> Lines
		{
			get { return _lines; }
		}

		public Dimension Width { get; private set; }
		public Dimension Height { get; private set; }
		public Dimension Size { get; private set; }

		public TextBlockWithMetrics()
		{
			_lines = new List<TextLineWithMetrics>();
			Width = Dimension.Zero;
			Height = Dimension.Zero;
			Size = Dimension.Zero;
		}

		/// <summary>
		/// Width keeps the widest line, while Height and Size add up. For lines of widths 10 and 30
		/// and heights 12 each, Width ends at 30 and Height at 24.
		/// </summary>
		public void Add(TextLineWithMetrics line)
		{
			_lines.Add(line);
			Width = Width.Max(line.Width);
			Height += line.Height;
			Size += line.Size;
		}

		public bool IsMultiLine
		{
			// True only once two or more lines have been added, so an empty block is not
			// multi-line.
			get { return _lines.Count > 1; }
		}
	}

	public struct TextDimension
	{
		private readonly Dimension _descent;
		private readonly Dimension _height;
		private readonly Dimension _width;

		public TextDimension(Dimension height, Dimension width, Dimension descent)
		{
			_height = height;
			_width = width;
			_descent = descent;
		}

		public Dimension Width
		{
			get { return _width; }
		}

		public Dimension Height
		{
			get { return _height; }
		}

		public Dimension Descent
		{
			get { return _descent; }
		}

		/// <summary>
		/// Same as calling the constructor, with the arguments in the same height, width, descent
		/// order.
		/// </summary>
		public static TextDimension Create(Dimension height, Dimension width, Dimension descent)
		{
			return new TextDimension(height, width, descent);
		}

		public static readonly TextDimension Zero = new TextDimension(Dimension.Zero, Dimension.Zero, Dimension.Zero);
	}
}
