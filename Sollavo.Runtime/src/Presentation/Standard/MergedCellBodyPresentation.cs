/*
 * Represents a cell inside a merged range other than its head. Its format, type hint, merged range
 * and parent navigator are read from the head cell, while its row and column formats come from the
 * sheet at its own position. ApplyCellFormat and ApplyTextFormat do nothing, and the other setters
 * throw InvalidOperationException. TabOrder and PresentationGroupId report -1, BoundCellId reports
 * null, and GetFormattedText returns null when asked not to create.
 */
using System;
using System.Diagnostics;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation.Delta;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation.Standard
{
    /// <summary>
    /// cell that is part of a merged cell that is not the head (ie. the top/left)
    /// that reads from but doesn't change formats (eg ApplyCellFormat does nothing).
    /// HasFormatting is false so no formulas may be added. UniformId returns
    /// the head UID which may have a region and the position suffix.
    /// </summary>
    [DebuggerDisplay("MergedCellBody: {CellPosition} of {MergedRange} ")]
    internal class MergedCellBodyPresentation : IMatrixCellPresentation
    {
        /// <summary>
        /// The head cell is kept by reference, so later format changes to the head show through
        /// this cell.
        /// </summary>
        internal MergedCellBodyPresentation(SheetPresentation sheet, MatrixPos position, MergedCellHeadPresentation headCell)
        {
            _sheet = sheet;
            _position = position;
            _headCell = headCell;
        }

        /// <summary>
        /// Builds a new exception on each read, which is then thrown by the caller.
        /// </summary>
        private static Exception InvalidOperation { get { return new InvalidOperationException("This operation not allowed on a merged 'body' cell"); } }

        #pragma warning disable 1591  // xml comment missing

        public ISheetPresentation Sheet { get { return _sheet; } }
        public ICellFormat CellFormat { get { return _headCell.CellFormat; } }
        public PrivateDataType PrivateData
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void SetCellFormatByIndex(int idx) { throw InvalidOperation; }
        /// <summary>
        /// Does nothing, so applying a cell-format delta over a range that includes body cells does
        /// not fail.
        /// </summary>
        public void ApplyCellFormat(CellFormatDelta format) {}
        public TextFormat TextFormat { get { return _headCell.TextFormat; } }
        public void ApplyTextFormat(TextFormatDelta format) {}

        public ValueFormat ValueFormat { get { return _headCell.ValueFormat; } }

        public void SetCellFormat(ICellFormat cellFormat){ throw InvalidOperation; }
        /// <summary>
        /// Unlike the cell and text Apply methods, this one throws for body cells.
        /// </summary>
        public void ApplyValueFormat(ValueFormatDelta format){   throw InvalidOperation; }

        public CellPresentationType PresentationTypeHint
        {
            get { return _headCell.PresentationTypeHint; }
            set { throw InvalidOperation; }
        }

        public IUniformId BoundCellId
        {
            // Body cells are never bound to a cell id.
            get { return null; }
            set { throw InvalidOperation; }
        }

        public int TabOrder
        {
            // -1 is reported for body cells; a non-negative value cannot be set.
            get { return -1; }
            set { throw InvalidOperation; }
        }
        public int PresentationGroupId
        {
            get { return -1; }
            set { throw InvalidOperation; }
        }

        /// <summary>
        /// A body cell never holds formatted text, so asking to create it throws and a plain lookup
        /// gives null.
        /// </summary>
        public IFormattedText GetFormattedText(bool createIfNotFound)
        {
            if(createIfNotFound)
                throw InvalidOperation;
            
            return null;
        }

        public void ClearFormattedText(){throw new NotImplementedException();}
        /// <summary>
        /// Uses this cell's own column, not the head's, so a body cell can report a different
        /// column format than its head.
        /// </summary>
        public ColFormat Column { get { return Sheet.ColFormats.GetFormat(CellPosition.Column); } }
        public RowFormat Row {get { return Sheet.RowFormats.GetFormat(CellPosition.Row); }}
        public MatrixPos CellPosition { get { return _position; } }
        public bool IsMerged { get { return true; } }
        public bool IsMergedHead { get { return false; } }
        /// <summary>
        /// The range comes from the head, so every body cell of a merge reports the same range.
        /// </summary>
        public MatrixRange MergedRange { get { return _headCell.MergedRange; } }
        public CellPresentationLockState LockState { get; set; }
        /// <summary>
        /// Only stored; nothing in this class reads it or sends notifications.
        /// </summary>
        public bool Watched { get; set; }
        public IUniformId UniformId { get { throw new NotImplementedException(); } }
        public INavigableByUniformId ParentNavigator{get { return _headCell.ParentNavigator; }}
        public IHasUniformId GetChild(IUniformIdSegment segment) { throw new NotImplementedException(); }
#pragma warning restore 1591 // xml comment missing

        private readonly MergedCellHeadPresentation _headCell;
        private readonly MatrixPos _position;
        private readonly SheetPresentation _sheet;
    }
}
