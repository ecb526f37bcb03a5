/*
 * Combines a base cell format with a set of overrides. Each property getter checks whether the
 * delta's flags contain that property's Has bit. If the bit is set, the delta's value is returned;
 * if not, the original format's value is returned. Both references are read on every call, so
 * after Set replaces them the next read reflects the new pair. Ordering, equality and hashing are
 * delegated to CellFormatComparer.Default and ComputeHashCode, with Equals defined as CompareTo
 * returning zero.
 */
using System;

namespace Sollavo.Runtime.Presentation.Standard
{
    public class MergedCellFormat : ICellFormat
    {
        private ICellFormat _original;
        private ICellFormatDelta _delta;

        public MergedCellFormat(ICellFormat original, ICellFormatDelta delta)
        {
            _original = original;
            _delta = delta;
        }

        /// <summary>
        /// Replaces both references together, so one instance can be pointed at a new original and
        /// delta. A null delta makes every getter throw when it reads Flags.
        /// </summary>
        public void Set(ICellFormat original, ICellFormatDelta delta)
        {
            _original = original;
            _delta = delta;
        }
        
        public int CompareTo(ICellFormat other)
        {
            return CellFormatComparer.Default.Compare(this, other);
        }

        public bool Equals(ICellFormat other)
        {
            // Equality follows the comparer's ordering, so two formats are equal exactly when the
            // comparer returns 0 for them.
            return CompareTo(other) == 0;
        }

        public int Index
        {
            // Reports -1 for every instance; nothing in this class assigns an index.
            get { return -1; }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            // Flags == (Flags | X) holds only when every bit of X is already set in Flags. For
            // example, if Flags already contains HasHorizontalAlignment, the OR adds nothing,
            // equality holds, and the delta's value wins; if the bit is missing, the OR changes
            // the value and the original's value is returned. Every getter below uses the same
            // test with its own flag.
            get { return (_delta.Flags == (_delta.Flags | CellFormatDeltaFlags.HasHorizontalAlignment)) ? _delta.HorizontalAlignment : _original.HorizontalAlignment; }
        }

        public System.Windows.VerticalAlignment VerticalAlignment
        {
            get { return (_delta.Flags == (_delta.Flags | CellFormatDeltaFlags.HasVerticalAlignment)) ? _delta.VerticalAlignment : _original.VerticalAlignment; }
        }

        public bool WordWrap
        {
            get { return (_delta.Flags == (_delta.Flags | CellFormatDeltaFlags.HasWordWrap)) ? _delta.WordWrap : _original.WordWrap; }
        }

        public bool OcrAlignment
        {
            get { return (_delta.Flags == (_delta.Flags | CellFormatDeltaFlags.HasOcrAlignment)) ? _delta.OcrAlignment : _original.OcrAlignment; }
        }

        public bool IgnoreBackgroundForPrint
        {
            get { return (_delta.Flags == (_delta.Flags | CellFormatDeltaFlags.HasIgnoreBackgroundForPrint)) ? _delta.IgnoreBackgroundForPrint : _original.IgnoreBackgroundForPrint; }
        }

        public Color PatternBackgroundColor
        {
            get { return (_delta.Flags == (_delta.Flags | CellFormatDeltaFlags.HasPatternBackgroundColor)) ? _delta.PatternBackgroundColor : _original.PatternBackgroundColor; }
        }

        public Color PatternForegroundColor
        {
            get { return (_delta.Flags == (_delta.Flags | CellFormatDeltaFlags.HasPatternForegroundColor)) ? _delta.PatternForegroundColor : _original.PatternForegroundColor; }
        }

        public CellPatternStyle PatternStyle
        {
            get { return (_delta.Flags == (_delta.Flags | CellFormatDeltaFlags.HasPatternStyle)) ? _delta.PatternStyle : _original.PatternStyle; }
        }

        public ICellBorder LeftBorder
        {
            get { return (_delta.Flags == (_delta.Flags | CellFormatDeltaFlags.HasLeftBorder)) ? _delta.LeftBorder : _original.LeftBorder; }
        }

        public ICellBorder RightBorder
        {
            get { return (_delta.Flags == (_delta.Flags | CellFormatDeltaFlags.HasRightBorder)) ? _delta.RightBorder : _original.RightBorder; }
        }

        public ICellBorder TopBorder
        {
            get { return (_delta.Flags == (_delta.Flags | CellFormatDeltaFlags.HasTopBorder)) ? _delta.TopBorder : _original.TopBorder; }
        }

        public ICellBorder BottomBorder
        {
            get { return (_delta.Flags == (_delta.Flags | CellFormatDeltaFlags.HasBottomBorder)) ? _delta.BottomBorder : _original.BottomBorder; }
        }

        public override int GetHashCode()
        {
            return this.ComputeHashCode();
        }
    }
}
