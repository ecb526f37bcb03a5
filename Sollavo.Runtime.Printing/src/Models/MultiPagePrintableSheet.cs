/*
 * Turns one worksheet into printable page items. CreatePrintableItems builds a sheet layout when
 * the sheet has a calculation model adaptor and refreshes bound tables. It then computes paper and
 * print-area coordinates and left/top margins, clips the viewport to the device's printable
 * region, and asks the renderer for pages. Each rendered page is wrapped in a PrintableSheetArea,
 * and all of them share the same coordinates and margins. If the renderer yields no pages, a
 * single area with a null page is returned. Offset and ApplyOffsetToPDFOnly only affect margins if
 * they are set before CreatePrintableItems runs.
 */
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Layout.Paginator;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Holds the print settings for one sheet and expands them into per-page items on request.
    /// CustomWatermark, AutosizeUserCells and BookmarkData are copied onto each item when it is
    /// created, so later changes here do not reach items that already exist.
    /// </summary>
    public class MultiPagePrintableSheet : IMultiPagePrintableItem
    {
        readonly ISheetViewDataSourceContext _sheet;             /* a single worksheet, possibly containing just a part of the form (e.g. a sheet pair)*/
        readonly IStaticSheetRenderer _renderer;                 /* the renderer that makes the data model printable */
        readonly ISheetPrintArea _printArea;                     /* the print area (what sheets etc to print), reletive to the worksheet, and alignment etc */
        private readonly IForm _form;                            /* the form that the sheet is a part of */
        /// <summary>
        /// Used to build the SheetLayout and to evaluate bound array segments in UpdateTables, and
        /// handed on to every PrintableSheetArea.
        /// </summary>
        private readonly IContextAwareFormulaEvaluator _formulaEvaluator;
        /// <summary>
        /// May be null, since that is the constructor default; it is passed unevaluated to each
        /// page item.
        /// </summary>
        private readonly Lazy<IEnumerable<WatermarkElement>> _watermarks;
        /// <summary>
        /// Copied onto every rendered page before the page is wrapped.
        /// </summary>
        private readonly bool _printCellsWithoutZeros;

        /// <summary>
        /// Only stores its arguments. Offset starts null, so no printer offset is applied until a
        /// caller sets one.
        /// </summary>
        public MultiPagePrintableSheet(ISheetViewDataSourceContext sheet,
                                       ISheetPrintArea printArea,
                                       string name,
                                       IStaticSheetRenderer renderer,
                                       IForm form,
                                       Presentation.FormAgencyLevel formLevel,
                                       PageCategory pageCategory,
                                       PrintGroupCategory groupCategory,
                                       bool shouldPrint,                                       
                                       IContextAwareFormulaEvaluator formulaEvaluator,
                                       DuplexPrintOption duplexPrintOption,
                                       Lazy<IEnumerable<WatermarkElement>> watermarks = null,
                                       string nickName = "",
                                       bool printWatermarks = true,
                                       bool printCellsWithoutZeros = false,
                                       bool autosizeUserCells = false)
        {
            Name = name;
            Nickname = nickName;
            ShouldPrint = shouldPrint;
            _sheet = sheet;
            _form = form;
            _renderer = renderer;
            _printArea = printArea;
            DuplexPrintOption = duplexPrintOption;
            _printCellsWithoutZeros = printCellsWithoutZeros;
            ShouldPrintWatermarks = printWatermarks;
            CustomWatermark = null;
            PageCategory = pageCategory;
            AgencyType = formLevel;
            GroupCategory = groupCategory;
            _formulaEvaluator = formulaEvaluator;
            _watermarks = watermarks;
            Offset = null;
            ApplyOffsetToPDFOnly = true; //Initial implementation of Printer Offset was PDF only
            AutosizeUserCells = autosizeUserCells;
        }

        public BookmarkData BookmarkData { get; set; }
        /// <summary>
        /// Always reports the form's table name and discards assigned values, so items from the
        /// same form share a duplex group.
        /// </summary>
        public string DuplexGroupName
        {
            get { return _form.TableName; }
            set { }
        }

        public string Name { get; private set; }
        public string Nickname { get; private set; }


        public bool ShouldPrint { get; set; }
        public bool AutosizeUserCells { get; set; }

        public PageCategory PageCategory { get; private set; }

        public Presentation.FormAgencyLevel AgencyType { get; private set; }

        public PrintGroupCategory GroupCategory { get; private set; }

        public DuplexPrintOption DuplexPrintOption { get; set; }

        /// <summary>
        /// Uses the default print layout.
        /// </summary>
        public IEnumerable<IPrintableItem> CreatePrintableItems()
        {
            return CreatePrintableItems(PrintLayout.DefaultPrintLayout);
        }

        /// <summary>
        /// A layout exists only when the sheet has a calculation model adaptor. Without one,
        /// GetTargetCoordinates treats the whole paper as the print area.
        /// </summary>
        public IEnumerable<IPrintableItem> CreatePrintableItems(IPrintLayout printLayout)
        {
            using (ISheetLayout sheetLayout = _sheet.CalcModelAdaptor == null ? null : SheetLayout.Create(_sheet, _formulaEvaluator))
            {
                if (sheetLayout != null)
                {
                    // This branch guarantees CalcModelAdaptor is non-null, which UpdateTables
                    // needs for its final Recalculate call.
                    sheetLayout.UsePrintTheseRows = true;
                    UpdateTables();
                }
                
                Point margins;
                // The margins come back in WPF units, already clamped to the device print origin
                // and shifted by any Offset.
                var layoutCoords = GetTargetCoordinates(printLayout, sheetLayout, out margins);
                // Places the paper viewport's left and top edges at the computed margins before it
                // is clipped.
                var newDeviceViewport = layoutCoords.PaperCoordinates.DeviceViewport
                                                                     .WithLeft((int)margins.X)
                                                                     .WithTop((int)margins.Y);

                var constrainedDeviceViewport = GetConstrainedDeviceViewPort(printLayout, newDeviceViewport );
                // ToList materializes the pages once, so Any and ForEach work on the same page
                // objects.
                var originalPages = _renderer.GetPages(constrainedDeviceViewport, layoutCoords.PrintableCoordinates, AgencyType, sheetLayout).ToList();
                if (originalPages.Any())
                {
                    // The lambda captures and increments this counter, so pages are named from
                    // zero: for a sheet named "Tax", the first is "Tax (0)" and the next "Tax
                    // (1)".
                    int pageNumber = 0;
                    originalPages.ForEach(p => { p.PrintCellsWithoutZeros = _printCellsWithoutZeros; });
                    return originalPages.Select(p => new PrintableSheetArea(_sheet,
                                                                            _printArea,
                                                                            "{0} ({1})".FormatWith(Name, pageNumber++),
                                                                            _renderer,
                                                                            _form,
                                                                            PageCategory,
                                                                            GroupCategory,
                                                                            ShouldPrint,
                                                                            layoutCoords,
                                                                            margins,
                                                                            _formulaEvaluator,
                                                                            DuplexPrintOption,
                                                                            p,
                                                                            ShouldPrintWatermarks,
                                                                            _watermarks,
                                                                            AgencyType) 
                                                                            { CustomWatermark = CustomWatermark, AutosizeUserCells=AutosizeUserCells, BookmarkData = BookmarkData });
                }

                // Fallback when the renderer returns no pages: one area named plainly with Name
                // and a null page.
                var pp = new PrintableSheetArea(_sheet, _printArea, Name,
                                                _renderer,
                                                _form,
                                                PageCategory,
                                                GroupCategory,
                                                ShouldPrint,
                                                layoutCoords,
                                                margins,
                                                _formulaEvaluator,
                                                DuplexPrintOption,
                                                null,
                                                ShouldPrintWatermarks,
                                                _watermarks,
                                                AgencyType)
                                                {
                                                    CustomWatermark = CustomWatermark,
                                                    AutosizeUserCells=AutosizeUserCells,
                                                    BookmarkData = BookmarkData
                                                };

                return new List<PrintableSheetArea> { pp };
            }
        }
        
        public bool ShouldPrintWatermarks { get; set; }

        public LayedOutTextWatermark CustomWatermark { get; set; }

        public Point? Offset { get; set; }

        public bool ApplyOffsetToPDFOnly { get; set; }

        /// <summary>
        /// Intersects the device's printable viewport for the paper size with the desired viewport,
        /// using the transposed layout when the print area asks for transposition. For legal pages,
        /// 10 units are then cut from the height, so a clipped height of 1000 becomes 990.
        /// </summary>
        private RectInt GetConstrainedDeviceViewPort(IPrintLayout printLayout, RectInt desiredViewPort)
        {
            // If the _printArea transposed is true and the printLayout has not been transposed, tranpose the printLayout
            printLayout = !_printArea.Options.HasFlag(PrintAreaOptions.TransposePage)
                ? printLayout
                : new PrintLayoutTransposed(printLayout);

            var printExtentRect = Rect.Intersect(printLayout.GetDeviceViewport(_printArea.PaperSize.GetPageMediaSizeName()), desiredViewPort.ToRect());
            return PageCategory != PageCategory.Legal ? printExtentRect.ToRectInt() : new Rect(printExtentRect.X, printExtentRect.Y, printExtentRect.Width, printExtentRect.Height - 10).ToRectInt();
        }

        /// <summary>
        /// Lets the layout widen the requested range first, then converts the widened range to
        /// model dimensions.
        /// </summary>
        private RectDimension ResolvePrintArea(ISheetLayout sheetLayout, MatrixRange printAreaRange)
        {
            MatrixRange expandedArea = sheetLayout.ExpandPrintArea(printAreaRange);
            return sheetLayout.MatrixRangeToModelDimensions(expandedArea);
        }

        /// <summary>
        /// Computes the paper and print-area mappings and returns the left/top margins. A user-set
        /// margin wins over centring. Both are held at or beyond the device print origin, and legal
        /// or confidential pages are pushed at least 10 units down. The Offset is added last.
        /// </summary>
        private ILayoutTargetCoordinates GetTargetCoordinates(IPrintLayout deviceLayout, ISheetLayout sheetLayout, out Point margins)
        {
            var printAreaOptions = _printArea.Options;
            var isTransposing = printAreaOptions.HasFlag(PrintAreaOptions.TransposePage);

            // If the _printArea transposed is true and the printLayout has not been transposed, tranpose the printLayout
            var printLayout = !isTransposing
                                       ? deviceLayout
                                       : new PrintLayoutTransposed(deviceLayout);

            // The transposition flag goes into the size lookup, so the page size matches the
            // orientation used by printLayout.
            var actualPageSize = _printArea.PaperSize.GetPageMediaSizeName().GetPageSize(isTransposing);

            // Calculate whole page dimensions in device independent pixels/model srid coords
            var paperModelDims = new RectDimension(Dimension.FromWpf(actualPageSize.Width), Dimension.FromWpf(actualPageSize.Height));

            // Calculate the print area dimensions in device independent pixels/model srid coords
            var printAreaDims = sheetLayout != null
                                ? ResolvePrintArea(sheetLayout, _printArea.PrintArea)
                                : new RectDimension(paperModelDims.Width, paperModelDims.Height);

            // Calculate the Left and Top margins adjusted to their limits
            var deviceMargins = printLayout.GetPrintOrigin();

            // Starts at the device print origin. Because of Math.Max, a user margin or centring
            // can only move the edge right of that origin, never left of it.
            var left = deviceMargins.X;
            if (_printArea.LeftMargin != Dimension.Zero)  // If the user has specified a left margin
                left = (int)Math.Max(_printArea.LeftMargin.AtSpecifiedDpi(Dimension.WpfPointsPerInch), deviceMargins.X);
            // Otherwise centre the print area horizontally
            else if (_printArea.Options.HasFlag(PrintAreaOptions.Horizontal))
            {
                // For example, a paper width of 816 and a print-area width of 600 give (816 - 600)
                // / 2 = 108. With an origin X of 20, left becomes 108. If the print area is wider
                // than the paper, the result falls back to the origin.
                left = (int)Math.Max((paperModelDims.Width.AtSpecifiedDpi(Dimension.WpfPointsPerInch) - printAreaDims.Width.AtSpecifiedDpi(Dimension.WpfPointsPerInch)) / 2.0, deviceMargins.X);
            }

            // Get the origin
            var top = deviceMargins.Y;

            // Calculate the top margin
            if (_printArea.TopMargin != Dimension.Zero) // If the user has specified a top margin
                top = (int)Math.Max(_printArea.TopMargin.AtSpecifiedDpi(Dimension.WpfPointsPerInch), deviceMargins.Y);
            // Otherwise centre the print area vertically
            else if (_printArea.Options.HasFlag(PrintAreaOptions.Vertical))
            {
                // Works the same way as horizontal centring: a paper height of 1056 and a
                // print-area height of 900 give 78, unless the origin Y is larger.
                top = (int)Math.Max((paperModelDims.Height.AtSpecifiedDpi(Dimension.WpfPointsPerInch) - printAreaDims.Height.AtSpecifiedDpi(Dimension.WpfPointsPerInch)) / 2.0, deviceMargins.Y);
            }

            // This also covers confidential pages. It only raises top to the origin plus 10, so an
            // origin of 20 and a top of 25 give 30, while a top of 100 stays 100.
            if (PageCategory == PageCategory.Legal || PageCategory == PageCategory.Confidential)
                top = (int)Math.Max(top, deviceMargins.Y + 10); // offset printable area for legal pages by 10 pixels down so the header does not overlap the legal section


            // Only a physical device can be asked whether it is a PDF printer. Any other layout
            // always receives the offset.
            var physicalDevice = printLayout as IPrintDevice;

            // The offset is added after clamping, so a negative offset can move the margins inside
            // the device origin.
            if (Offset.HasValue)
            {
                if (physicalDevice == null || !ApplyOffsetToPDFOnly || physicalDevice.IsPdfPrinter())
                {
                    left += Offset.Value.X;
                    top += Offset.Value.Y;    
                }
            }
            
            // Create a new margin
            margins = new Point(left, top);

            // Get mapping from the model srid cordinates to Device Independent pixels
            var printAreaMapping = ViewportMapping.Create(printAreaDims, Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch);

            // Create a new LayoutTargetCoordinates, which bundles a whole bunch of things that have to do with the paper/printable area,
            // including a mapping between paper and wpf coordinates, and a mapping between model srid and wpf coordinates.
            return new LayoutTargetCoordinates(ViewportMapping.Create(paperModelDims, Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch), printAreaMapping);
        }


        /// <summary>
        /// Walks every expandable section of every sheet in the form, not just this sheet. A bound
        /// segment is evaluated either as a cell position relative to its parent segment or as an
        /// identifier. When the result is a cell data array backed by a TableAdapter, its inner
        /// table is told that any cell changed.
        /// </summary>
        private void UpdateTables()
        {
            // Collects whether any table was notified, so the form is recalculated once at the end
            // rather than once per table.
            var updated = false;
            foreach (ISheetPresentation sheet in _sheet.SheetPresentation.Form.Sheets.Items)
            {
                foreach (ISheetSection section in sheet.ExpandableSections.Items)
                {
                    var boundArray = section.BoundArray;
                    if (boundArray != null)
                    {
                        Variant result = null;
                        var target = boundArray.Segment.Value;

                        // Segment values of any other type leave result null, and the section is
                        // skipped.
                        if (target is MatrixPos)
                        {
                            var pos = (MatrixPos)target;
                            result = _formulaEvaluator.Evaluate(pos.ToString(), boundArray.Parent.Segment);
                        }
                        else if (target is String)
                        {
                            var id = (String)target;
                            result = _formulaEvaluator.Evaluate(id);
                        }

                        if ((result != null) && result.IsCellDataArray())
                        {
                            // The as-cast yields null for tables that are not TableAdapter
                            // instances, and those are left untouched.
                            var tableAdapter = RuntimeValue.Create(result.ActualValue<ICellDataArray>()).AsTable as TableAdapter;
                            if (tableAdapter != null)
                            {
                                tableAdapter.Inner.NotifyChanged(MatrixPos.AnyCell);
                                updated = true;
                            }
                        }
                    }

                }
            }


            if (updated)
            {
                _sheet.CalcModelAdaptor.Recalculate();
            }
        }

        /// <summary>
        /// Always SpecificSheet, because this item prints one worksheet rather than a whole form.
        /// </summary>
        public FormSource FormSource {
            get
            {
                return FormSource.SpecificSheet;
            }
        }

        /// <summary>
        /// Null-conditional, so this returns null when there is no form.
        /// </summary>
        public string TableName
        {
            get { return _form?.TableName; }
        }

        /// <summary>
        /// Returns null when either the sheet or its presentation is missing.
        /// </summary>
        public string SheetName
        {
            get { return _sheet?.SheetPresentation?.Name; }
        }
    }
}
