/*
 * Holds one cell's format changes and records which of them were set. Each property setter stores
 * its value and ORs a matching bit into _flags, so Flags tells a consumer which properties carry
 * changes. The constructor assigns defaults through those same setters and then resets _flags to
 * HasNone, so a new instance reports no changes. Comparison, equality and hashing go through
 * CellFormatComparer and ComputeHashCode, which read it as an ICellFormat.
 */
namespace Sollavo.Runtime.Presentation.Delta {
	using System;
	using Sollavo.Core;

	public class CellFormatDelta : ICellFormatDelta, ICellFormat {
		private Color _patternBackgroundColor;
		private Color _patternForegroundColor;
		private CellPatternStyle _patternStyle;
		private ICellBorder _rightBorder;
		private ICellBorder _topBorder;
		private ICellBorder _bottomBorder;
		private ICellBorder _leftBorder;
		private HorizontalAlignment _horizontalAlignment;
		private Boolean _wordWrap;
		private Boolean _ocrAlignment;
		private Boolean _ignoreBackgroundForPrint;
		private System.Windows.VerticalAlignment _verticalAlignment;
		/// <summary>
		/// Accumulates one bit per property that has been assigned; only the constructor resets it.
		/// </summary>
		private CellFormatDeltaFlags _flags;

		/// <summary>
		/// Defaults go through the setters, which set flag bits. The final reset to HasNone must
		/// stay last, or these defaults would be reported as changes. WordWrap, OcrAlignment and
		/// IgnoreBackgroundForPrint are not assigned here and keep false.
		/// </summary>
		public CellFormatDelta() {
			LeftBorder = CellBorders.None;
			BottomBorder = CellBorders.None;
			TopBorder = CellBorders.None;
			RightBorder = CellBorders.None;
			PatternStyle = CellPatternStyle.None;
			PatternForegroundColor = Color.Black;
			PatternBackgroundColor = Color.White;
			HorizontalAlignment = HorizontalAlignment.General;
			VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
			_flags = CellFormatDeltaFlags.HasNone;
		}

		/// <summary>
		/// Returns -1 whatever has been set.
		/// </summary>
		public int Index { get { return -1; } }
		/// <summary>
		/// Every setter marks its flag even when the value is unchanged. For example, setting
		/// HorizontalAlignment to General on a new instance adds HasHorizontalAlignment, although
		/// General is already the default.
		/// </summary>
		public HorizontalAlignment HorizontalAlignment { get { return _horizontalAlignment; } set { _horizontalAlignment = value; _flags |= CellFormatDeltaFlags.HasHorizontalAlignment; } }
		public System.Windows.VerticalAlignment VerticalAlignment { get { return _verticalAlignment; } set { _verticalAlignment = value; _flags |= CellFormatDeltaFlags.HasVerticalAlignment; } }
		public Boolean WordWrap { get { return _wordWrap; } set { _wordWrap = value; _flags |= CellFormatDeltaFlags.HasWordWrap; } }
		public Boolean OcrAlignment { get { return _ocrAlignment; } set { _ocrAlignment = value; _flags |= CellFormatDeltaFlags.HasOcrAlignment; } }
		public Boolean IgnoreBackgroundForPrint { get { return _ignoreBackgroundForPrint; } set { _ignoreBackgroundForPrint = value; _flags |= CellFormatDeltaFlags.HasIgnoreBackgroundForPrint; } }
		public Color PatternBackgroundColor { get { return _patternBackgroundColor; } set { _patternBackgroundColor = value; _flags |= CellFormatDeltaFlags.HasPatternBackgroundColor; } }
		public Color PatternForegroundColor { get { return _patternForegroundColor; } set { _patternForegroundColor = value; _flags |= CellFormatDeltaFlags.HasPatternForegroundColor; } }
		public CellPatternStyle PatternStyle { get { return _patternStyle; } set { _patternStyle = value; _flags |= CellFormatDeltaFlags.HasPatternStyle; } }
		public ICellBorder LeftBorder { get { return _leftBorder; } set { _leftBorder = value; _flags |= CellFormatDeltaFlags.HasLeftBorder; } }
		public ICellBorder RightBorder { get { return _rightBorder; } set { _rightBorder = value; _flags |= CellFormatDeltaFlags.HasRightBorder; } }
		public ICellBorder TopBorder { get { return _topBorder; } set { _topBorder = value; _flags |= CellFormatDeltaFlags.HasTopBorder; } }
		public ICellBorder BottomBorder { get { return _bottomBorder; } set { _bottomBorder = value; _flags |= CellFormatDeltaFlags.HasBottomBorder; } }

		/// <summary>
		/// Ordering is delegated to CellFormatComparer.Default. Equals and Equals(object) both
		/// reduce to this returning 0.
		/// </summary>
		public Int32 CompareTo(ICellFormat other) {
			return CellFormatComparer.Default.Compare(this, other);
		}

		public bool Equals(ICellFormat other) {
			return CompareTo(other) == 0;
		}

		/// <summary>
		/// A null argument gives false and the same reference gives true. An object that is not an
		/// ICellFormat gives false; anything else goes to CompareTo.
		/// </summary>
		public override bool Equals(object obj) {
			if (ReferenceEquals(null, obj)) {
				return false;
			}
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			var other = obj as ICellFormat;
			if (other == null) return false;
			return CompareTo(other) == 0;
		}

		/// <summary>
		/// Combines the format hash with the flags hash; unchecked lets the multiply by 397 wrap
		/// instead of throwing on overflow.
		/// </summary>
		public override int GetHashCode() {
			unchecked {
				return (this.ComputeHashCode() * 397) ^ _flags.GetHashCode();
			}
		}

		public CellFormatDeltaFlags Flags {
			get { return _flags; }
		}
	}
}
