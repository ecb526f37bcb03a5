/*
 * Keeps the presentation state of one sheet cell: its local cell, text and value formats, bound
 * cell id, formatted text, tab order, lock state and group id. Each format getter returns the
 * local format when one is set and otherwise the parent form's default. New formats are obtained
 * from the parent form, which caches or builds them. When Watched is true, the Apply methods and
 * the BoundCellId setter report the change to the parent sheet if it implements
 * ISupportCellNotification. SetCellFormat and SetCellFormatByIndex never report.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation.Delta;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;

namespace Sollavo.Runtime.Presentation.Standard
{
    public abstract class CellPresentation<TKey>
        : NavigableChildBase<ISheetPresentation, string, TKey>,
          ICellPresentation
        where TKey: IComparable<TKey>, IEquatable<TKey>
    {
        protected CellPresentation(ISheetPresentation sheet)
            : base(sheet)
        { }

        #pragma warning disable 1591 // xml comment missing
        public ISheetPresentation Sheet { get { return Parent; } }
        /// <summary>
        /// A cell with no local format reports the form's DefaultCellFormat, so changing that
        /// default affects every such cell.
        /// </summary>
        public ICellFormat CellFormat { get { return _cellFormat ?? Parent.Form.DefaultCellFormat; } }

        public ValueFormat ValueFormat
        {
            get
            { return _valueFormat ?? Parent.Form.DefaultValueFormat; }
        }

        public TextFormat TextFormat
        {
            get
            { return _textFormat ?? Parent.Form.DefaultTextFormat; }
        }        

        /// <summary>
        /// Stores the form cache's instance for the given format, not the argument itself, so cells
        /// with equal formats share one cached object.
        /// </summary>
        public void SetCellFormat(ICellFormat cellFormat) { _cellFormat = Parent.Form.CreateLocalCellFormat(cellFormat); }

        public PrivateDataType PrivateData { get; set; }
        public void SetCellFormatByIndex(int formatIndex){ _cellFormat = Parent.Form.GetCellFormatByIndex(formatIndex); }
        /// <summary>
        /// The delta is merged onto the effective format, so a cell with no local format starts
        /// from the form default.
        /// </summary>
        public void ApplyCellFormat(CellFormatDelta format) { _cellFormat = Parent.Form.CreateAppliedCellFormat(CellFormat, format); if(Watched)NotifyCellChanged();}
        public void ApplyTextFormat(TextFormatDelta format){ _textFormat = Parent.Form.CreateAppliedTextFormat(TextFormat, format); if(Watched)NotifyCellChanged(); }
        /// <summary>
        /// The form builds the result from ValueFormat.Default plus this delta only, so
        /// value-format settings the cell already had are not carried into the result.
        /// </summary>
        public void ApplyValueFormat(ValueFormatDelta format){_valueFormat = Parent.Form.CreateAppliedValueFormat(format); if(Watched)NotifyCellChanged();}

        public IUniformId BoundCellId
        {
            get { return _boundCellId; }
            set 
            { 
                // Stores the portable id made from the value; null clears the binding.
                _boundCellId = value == null ? null : value.CreatePortableId();
                if(Watched)NotifyCellChanged();
            }
        }
        

        public CellPresentationType PresentationTypeHint { get; set; }

        public int TabOrder { get; set; }

        /// <summary>
        /// With createIfNotFound false this returns null until text has been created; with true it
        /// creates the text once and returns the same object on later calls.
        /// </summary>
        public IFormattedText GetFormattedText(bool createIfNotFound)
        {
            if(_formattedText == null && createIfNotFound)
                _formattedText = new FormattedText();

            return _formattedText;
        }

        public void ClearFormattedText(){ _formattedText = null; }

        public bool Watched { get; set; }

        /// <summary>
        /// Nothing happens if the parent sheet does not implement ISupportCellNotification.
        /// </summary>
        private void NotifyCellChanged()
        {
            var s = Parent as ISupportCellNotification;
            if( s != null)s.NotifyCellChanged(this);
        }
#pragma warning restore 1591
        private IUniformId _boundCellId;
        private ICellFormat _cellFormat;
        private FormattedText _formattedText;
        private TextFormat _textFormat;
        private ValueFormat _valueFormat;
        public CellPresentationLockState LockState { get; set; }

        public int PresentationGroupId { get; set; }
    }
}
