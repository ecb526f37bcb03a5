/*
 * Presents a cell at a fixed position of a sheet without any stored cell data. It answers with its
 * position and sheet, and with the row and column formats, which it looks up in the sheet on every
 * read. It always reports itself as unmerged and covering only its own position. LockState,
 * Watched and PresentationGroupId are plain stored properties, BoundCellId reads as null, and most
 * other formatting, identity and navigation members throw NotImplementedException.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation.Delta;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
    public class SurrogateCell : IMatrixCellPresentation
    {
        private readonly MatrixPos _position;
        private readonly ISheetPresentation _sheet;

        public SurrogateCell(MatrixPos position, ISheetPresentation sheet)
        {
            _position = position;
            _sheet = sheet;
        }

        public ColFormat Column
        {
            // Reads the sheet's column formats on each access, so later changes to the sheet show
            // through.
            get { return Sheet.ColFormats.GetFormat(CellPosition.Column); }
        }

        public RowFormat Row
        {
            get { return Sheet.RowFormats.GetFormat(CellPosition.Row); }
        }

        public MatrixPos CellPosition
        {
            get { return _position; }
        }

        public bool IsMerged
        {
            // Together with IsMergedHead false and the one-cell MergedRange, this makes
            // merge-aware code treat the cell as an ordinary single cell.
            get { return false; }
        }

        public bool IsMergedHead
        {
            get { return false; }
        }

        public MatrixRange MergedRange
        {
            // A one-cell range from this position to itself.
            get { return new MatrixRange(_position, _position); }
        }

        public ISheetPresentation Sheet
        {
            get { return _sheet; }
        }

        public ICellFormat CellFormat
        {
            // Callers that handle cells generically have to avoid this getter and the other
            // throwing members for this type.
            get { throw new NotImplementedException(); }
        }

        public void SetCellFormat(ICellFormat cellFormat)
        {
            throw new NotImplementedException();
        }

        public PrivateDataType PrivateData
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void SetCellFormatByIndex(int idx)
        {
            throw new NotImplementedException();
        }

        public void ApplyCellFormat(CellFormatDelta format)
        {
            throw new NotImplementedException();
        }

        public TextFormat TextFormat
        {
            get { throw new NotImplementedException(); }
        }

        public void ApplyTextFormat(TextFormatDelta format)
        {
            throw new NotImplementedException();
        }

        public ValueFormat ValueFormat
        {
            get { throw new NotImplementedException(); }
        }

        public void ApplyValueFormat(ValueFormatDelta format)
        {
            throw new NotImplementedException();
        }

        public CellPresentationType PresentationTypeHint
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IUniformId BoundCellId
        {
            // Reads as null, so the cell counts as bound to nothing, but assigning a value throws.
            get { return null; }
            set { throw new NotImplementedException(); }
        }

        public int TabOrder
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Returns null when no creation is asked for; asking to create throws
        /// NotImplementedException.
        /// </summary>
        public IFormattedText GetFormattedText(bool createIfNotFound)
        {
            if (createIfNotFound)
            {
                throw new NotImplementedException();
            }
            return null;
        }

        public void ClearFormattedText()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// These three hold their default values until set, and nothing else in the type reads
        /// them.
        /// </summary>
        public CellPresentationLockState LockState { get; set; }

        public bool Watched { get; set; }

        public int PresentationGroupId { get; set; }

        public IUniformId UniformId
        {
            get { throw new NotImplementedException(); }
        }

        public INavigableByUniformId ParentNavigator
        {
            get { throw new NotImplementedException(); }
        }

        public IHasUniformId GetChild(IUniformIdSegment segment)
        {
            throw new NotImplementedException();
        }
    }
}
