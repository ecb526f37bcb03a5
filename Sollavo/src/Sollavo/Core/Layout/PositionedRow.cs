using System.Diagnostics;


namespace Sollavo.Core.Layout
{
    /// <summary>
    /// One laid-out column: model start and end, an inclusive whole-pixel span and a fractional
    /// pixel span. Derived widths are fixed at construction.
    /// </summary>
    [DebuggerDisplay("PositionedColumn({ColumnNumber}, Section:{Id.Section} Index:{Id.Index} Record:{Id.Record}, Visible:{IsVisible} )")]
	public class PositionedColumn
	{
        public RowColId Id;

		public PositionedColumn(Dimension dimensionStart, Dimension dimensionEnd, int pixelStart, int pixelEnd, int columnNumber, RowColId id, double doublePixelStart, double doublePixelEnd)
		{
			StartPosition = dimensionStart;
			EndPosition = dimensionEnd;

			StartPixel = pixelStart;
			EndPixel = pixelEnd;

			ColumnNumber = columnNumber;

			// EndPixel is inclusive, hence the plus one: start 10 and end 19 give 10 pixels. The
			// fractional width below is a plain difference with no plus one.
			PixelWidth = EndPixel - StartPixel + 1;
			Width = EndPosition - StartPosition;

            Id = id;
            StartDoublePixel = doublePixelStart;
            EndDoublePixel = doublePixelEnd;
            DoublePixelWidth = EndDoublePixel - StartDoublePixel;
		}

		#region dimension gettors

		public Dimension StartPosition { get; private set; }
		public Dimension EndPosition { get; private set; }
		public Dimension Width { get; private set; }

		#endregion

		#region pixel gettors

		/// <summary>
		/// Zero-based start and end. Pixel (not position)
		/// </summary>
		public int StartPixel { get; private set; }

		/// <summary>
		/// Zero-based. Inclusive (not exclusive). Pixel (not position)
		/// </summary>
		public int EndPixel { get; private set; }

		public int ColumnNumber { get; private set; }

		public int PixelWidth { get; private set; }

		public double StartDoublePixel { get; private set; }

		public double EndDoublePixel { get; private set; }

		public double DoublePixelWidth { get; private set; }

		#endregion

		#region other gettors
		/// <summary>
		/// Visibility depends only on model width. A zero-width column is hidden even though start
		/// equal to end still gives PixelWidth 1.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				return Width.FullPrecision > 0;
			}
		}

        #endregion
    }

    /// <summary>
    /// Row counterpart of PositionedColumn, with the same inclusive pixel convention.
    /// </summary>
    [DebuggerDisplay("PositionedRow({RowNumber}, Section:{Id.Section} Index:{Id.Index} Record:{Id.Record}, Visible:{IsVisible} )")]
	public class PositionedRow
	{
        public RowColId Id;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="dimensionStart">Dimensional position of the first dimension unit of the row.</param>
		/// <param name="dimensionEnd">Dimensional position of the last unit of the row.</param>
		/// <param name="pixelStart">The first pixel on the screen where something visible will be drawn for this row.</param>
		/// <param name="pixelEnd">That is 1 above where the next pixel will be drawn for another row.</param>
		/// <param name="rowNumber">Zero-based.</param>
		public PositionedRow(Dimension dimensionStart, Dimension dimensionEnd, int pixelStart, int pixelEnd, int rowNumber, RowColId id, double doublePixelStart, double doublePixelEnd)
		{
			StartPosition = dimensionStart;
			EndPosition = dimensionEnd;

			StartPixel = pixelStart;
			EndPixel = pixelEnd;

			RowNumber = rowNumber;

			Height = EndPosition - StartPosition;

			// Inclusive end, as for columns: start 0 and end 0 give a height of 1 pixel.
			PixelHeight = EndPixel - StartPixel + 1;

            Id = id;
            StartDoublePixel = doublePixelStart;
            EndDoublePixel = doublePixelEnd;
            DoublePixelHeight = EndDoublePixel - StartDoublePixel;
		}

		#region dimension

		public Dimension StartPosition { get; private set; }
		public Dimension EndPosition { get; private set; }
		public Dimension Height { get; private set; }

        #endregion

        #region pixel

        /// <summary>
        /// Number of pixels occupied that something would draw into. NOT Math.Abs(<see cref="StartPixel"/> - <see cref="EndPixel"/>) which would be off by one.
        /// </summary>
        public int PixelHeight { get; private set; }

        public int StartPixel { get; private set; }
        public int EndPixel { get; private set; }

		public double StartDoublePixel { get; private set; }

		public double EndDoublePixel { get; private set; }

		public double DoublePixelHeight { get; private set; }


		public int RowNumber { get; private set; }
		#endregion

		#region other gettors
		/// <summary>
		/// A row is hidden whenever its model height is zero or negative, whatever its pixel
		/// height.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				return Height.FullPrecision > 0;
			}
		}
        #endregion
    }
}
