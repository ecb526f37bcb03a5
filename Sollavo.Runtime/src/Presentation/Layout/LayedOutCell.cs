/*
 * Base for a sheet cell after layout, holding its rectangles in device and model units and
 * producing the text to draw. UpdateFormattedText takes one of two paths. A bound cell formats the
 * value of its bound element and reuses that result until the value, record number or decorator
 * activation changes. An unbound cell takes static text from its presentation. Both paths set
 * FormattedText, which is null when nothing shows, and resolve the horizontal alignment.
 * BoundElement picks a table row by record number when the bound cell holds a table.
 */
using System;
using Sollavo.Core.Layout;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation.Delta;
using Sollavo.Runtime.Presentation.Layout.Text;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation.Layout
{
    /// <summary>
    /// A cell laid out on a sheet with the bound data or specified text
    /// </summary>
    public abstract class LayedOutCell : BoundElementBase, ILayedOutCell
    {
        private readonly IValueFormattingServices _formattingServices;
        /// <summary>
        /// Cache keys for the formatted value; a change in any of these three fields triggers
        /// reformatting.
        /// </summary>
        private Variant _savedBoundValue = Variant.Empty;
        /// <summary>
        /// Last formatting result, reused while the keys match. It starts empty.
        /// </summary>
        private FormattedValue _boundFormattedValue = FormattedValue.Empty;
        private int _savedRecordNumber;
        /// <summary>
        /// Activation state seen at the last formatting.
        /// </summary>
        private bool _isDecoratorActivated;

        protected LayedOutCell(ICalcModelAdaptor calcModelAdaptor, IValueFormattingServices formattingServices)
            : base(calcModelAdaptor)
        {
            _formattingServices = formattingServices;
        }

        public bool HasText
        {
            get { return FormattedText != null; }
        }

        public bool HasContent
        {
            // Counts as content when there is text, or a bound cell that is calculated or holds a
            // static value that is not unset, empty or sticky empty.
            get { return FormattedText != null || (BoundCell != null && (BoundCell.IsCalculated || (BoundCell.StaticValue != null && !BoundCell.StaticValue.IsUnset && !BoundCell.StaticValue.IsEmpty && !BoundCell.StaticValue.IsStickyEmpty))); }
        }

        public RectFloat PrintLocation { get; set; }
        public override IUniformId BindingId { get { return CellPresentation.BoundCellId; } }
        public ICellPresentation CellPresentation { get; set; }

        public RectInt ScreenLocation { get; set; }

        public RectDimension ModelDimensions { get; set; }

        public bool IsMerged { get; set; }

        public bool WordWrap { get; set; }

        public bool OcrAlignment { get; set; }

        /// <summary>
        /// The 'device' coordinates where the text should be displayed
        /// </summary>
        public RectInt TextRect { get; set; }

        public RectDimension ModelTextRect { get; set; }

        public RectInt AltTextRect { get; set; }

        public RectDimension AltModelTextRect { get; set; }

        /// <summary>
        /// The logical text horizontal center is where the logical text area of a cell is centered horizontally regardless of
        /// the minimum indent etc.  This anchor can be used to horizontally position the text within the printed area.
        /// </summary>
        public int TextHorizontalCenter { get; set; }

        /// <summary>
        /// The logical text horizontal center is where the logical text area of a cell is centered horizontally regardless of
        /// the minimum indent etc.  This anchor can be used to horizontally position the text within the printed area.
        /// </summary>
        public Dimension ModelTextHorizontalCenter { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public System.Windows.VerticalAlignment VerticalAlignment { get; set; }

        public IFormattedText FormattedText { get; private set; }

        public TextBlockWithMetrics BlockWithMetrics { get; set; }

        public void UpdateFormattedText()
        {
            // Both are cleared first, so a cell with nothing to show ends with null text, on
            // either path. Metrics stay null after every call.
            FormattedText = null;
            BlockWithMetrics = null;
            if (BindingId != null && CalcModelAdaptor != null)
            {
                var alignmentUpdateRequired = false;

                var recordNumber = RecordNumber;
                var boundElement = BoundElement;
                // With no bound element, either because there is no cell or because the record
                // lies past the table's rows, the value is treated as empty.
                var boundValue = boundElement == null ? Variant.Empty : boundElement.Value.Variant;
                var decorator = CalcModelAdaptor as ICalcModelAdaptorDecorator;
                // On the first call the saved value is Empty and the record is 0. An empty value
                // on record 0 with no decorator change therefore skips formatting and keeps the
                // empty result.
                if (!_savedBoundValue.Equals(boundValue) || _savedRecordNumber != recordNumber || (decorator != null && _isDecoratorActivated != decorator.IsActivated))
                {
                    // Hard-coded zeros use this fixed number format in place of the cell's own
                    // format.
                    var valueFormat = boundElement.IsHardCodedZero() ?
                        new ValueFormat("[N?'#,##0']", ValueFormatType.NextGen) :
                        CellPresentation.ValueFormat;

                    _boundFormattedValue = CalcModelAdaptor.GetCellValueAsText(valueFormat, _formattingServices, boundValue);
                    _savedBoundValue = boundValue;
                    _savedRecordNumber = recordNumber;
                    // Recorded as false when the adaptor is not a decorator, which matches how the
                    // condition above compares it.
                    _isDecoratorActivated = decorator != null && decorator.IsActivated;
                    alignmentUpdateRequired = true;
                }

                // Runs even on a cache hit, because FormattedText was cleared above and must be
                // rebuilt from the cached value.
                UpdateAfterBindingEvaluation(alignmentUpdateRequired);
            }
            else
            {
                IFormattedText text = CellPresentation.GetFormattedText(false);
                // Only null or empty text counts as no text; whitespace still becomes
                // FormattedText.
                if (text != null && !string.IsNullOrEmpty(text.Text))
                {
                    FormattedText = text;
                    // For general alignment, the text is resolved as a value; with no text, an
                    // empty string is resolved instead.
                    HorizontalAlignment = CellPresentation.HorizontalAlignmentResolveGeneral(Variant.Create(text.Text));
                }
                else
                {
                    HorizontalAlignment = CellPresentation.HorizontalAlignmentResolveGeneral(Variant.EmptyString);
                }
            }
        }

        private void UpdateAfterBindingEvaluation(bool alignmentUpdateRequired)
        {
            // An empty formatted result leaves FormattedText null.
            if (!string.IsNullOrEmpty(_boundFormattedValue.Text))
            {
                FormattedText = new FormattedValueAdapter(_boundFormattedValue, CellPresentation.TextFormat);
            }
            // Alignment is re-resolved only after reformatting; otherwise the value set by an
            // earlier call stands.
            if (alignmentUpdateRequired)
            {
                HorizontalAlignment = CellPresentation.HorizontalAlignmentResolveGeneral(_savedBoundValue);
            }
            // An override from the formatted value wins over the resolved alignment. It is also
            // written back to the cell presentation as a format delta on every call while the
            // override is present.
            if (_boundFormattedValue.HorizontalAlignmentOverride != null)
            {
                HorizontalAlignment = (HorizontalAlignment)_boundFormattedValue.HorizontalAlignmentOverride;
                CellPresentation.ApplyCellFormat(new CellFormatDelta { HorizontalAlignment = HorizontalAlignment });
            }
        }

        public override Sollavo.Runtime.Calculation.Values.IRuntimeElement BoundElement
        {
            get
            {
                var cell = BoundCell;
                if (cell == null)
                {
                    return null;
                }
                var recordNumber = RecordNumber;
                // Positive record numbers index table rows directly. Record 3 of a 5-row table
                // returns row 3, column 1, while record 6 returns null.
                if (recordNumber > 0)
                {
                    var val = cell.Value;
                    if (val.IsTable)
                    {
                        var table = val.AsTable;
                        if (recordNumber > table.NumRows)
                        {
                            return null;
                        }
                        return table.GetElement(recordNumber, 1);
                    }
                }
                // A record number of zero or less, or a value that is not a table, yields the cell
                // itself.
                return cell;
            }
        }

        public abstract ViewPosId SheetUniqueId { get; }
    }
}
