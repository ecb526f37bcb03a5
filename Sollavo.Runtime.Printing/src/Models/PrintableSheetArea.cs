using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Media;
using Sollavo.Core;
using Sollavo.Core.Data;
using Sollavo.Core.Layout;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Forms;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Layout.Paginator;
using Sollavo.Runtime.Presentation.Rendering;
using Sollavo.Runtime.Presentation.Rendering.Standard;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.Printing.Properties;

namespace Sollavo.Runtime.Printing.Models;

/// <summary>
///     Represents a sheetobject that can be serialized into a printable print model.
/// </summary>
public class PrintableSheetArea : IPrintableItem, IIsFormSource, IPrintableWatermarkSupport
{
    private ISheetViewDataSourceContext _sheet;
    private IStaticSheetRenderer _renderer;
    private ISheetPrintArea _printArea;
    private IForm _form;
    private IContextAwareFormulaEvaluator _formulaEvaluator;
    private ILayoutTargetCoordinates _layoutCoords;
    private ISheetPage _page;
    private Lazy<IEnumerable<WatermarkElement>> _watermarks;
    private bool _disposed;

    private Func<ISheetViewDataSourceContext, IContextAwareFormulaEvaluator, ISheetLayout> _sheetLayoutFactory =
        SheetLayout.Create;

    /// <summary>
    ///     Left and top margin respectively.
    /// </summary>
    public Point Margins { get; }

    /// <summary>
    ///     Test only accessor.
    /// </summary>
    /// <param name="sheet"></param>
    /// <param name="printArea"></param>
    /// <param name="name"></param>
    /// <param name="renderer"></param>
    /// <param name="form"></param>
    /// <param name="pageCategory"></param>
    /// <param name="groupCategory"></param>
    /// <param name="shouldPrint"></param>
    /// <param name="layoutCoords"></param>
    /// <param name="margins"></param>
    /// <param name="formulaEvaluator"></param>
    /// <param name="duplexPrintOption"></param>
    /// <param name="factory"></param>
    /// <param name="page"></param>
    /// <param name="shouldPrintWatermark"></param>
    /// <param name="watermarks"></param>
    /// <param name="formAgencyLevel"></param>
    /// <returns></returns>
    public static PrintableSheetArea ForTesting(ISheetViewDataSourceContext sheet, ISheetPrintArea printArea,
        string name, IStaticSheetRenderer renderer,
        IForm form, PageCategory pageCategory, PrintGroupCategory groupCategory, bool shouldPrint,
        ILayoutTargetCoordinates layoutCoords,
        Point margins, IContextAwareFormulaEvaluator formulaEvaluator, DuplexPrintOption duplexPrintOption,
        Func<ISheetViewDataSourceContext, IContextAwareFormulaEvaluator, ISheetLayout> factory,
        ISheetPage page = null, bool shouldPrintWatermark = true,
        Lazy<IEnumerable<WatermarkElement>> watermarks = null, FormAgencyLevel formAgencyLevel = FormAgencyLevel.None)
    {
        // The factory is set after the constructor runs, replacing SheetLayout.Create only for
        // this instance.
        return new PrintableSheetArea(sheet, printArea, name, renderer, form, pageCategory, groupCategory, shouldPrint,
            layoutCoords, margins, formulaEvaluator, duplexPrintOption, page, shouldPrintWatermark, watermarks,
            formAgencyLevel)
        {
            _sheetLayoutFactory = factory
        };
    }

    /// <summary>
    ///     called to serialize a form.
    /// </summary>
    /// <param name="sheet"></param>
    /// <param name="printArea"></param>
    /// <param name="name"></param>
    /// <param name="renderer"></param>
    /// <param name="form"></param>
    /// <param name="pageCategory"></param>
    /// <param name="groupCategory"></param>
    /// <param name="shouldPrint"></param>
    /// <param name="layoutCoords"></param>
    /// <param name="margins"></param>
    /// <param name="formulaEvaluator"></param>
    /// <param name="duplexPrintOption"></param>
    /// <param name="page"></param>
    /// <param name="shouldPrintWatermark"></param>
    /// <param name="watermarks"></param>
    /// <param name="formAgencyLevel"></param>
    public PrintableSheetArea(ISheetViewDataSourceContext sheet, ISheetPrintArea printArea, string name,
        IStaticSheetRenderer renderer, IForm form, PageCategory pageCategory, PrintGroupCategory groupCategory,
        bool shouldPrint,
        ILayoutTargetCoordinates layoutCoords,
        Point margins, IContextAwareFormulaEvaluator formulaEvaluator, DuplexPrintOption duplexPrintOption,
        ISheetPage page = null, bool shouldPrintWatermark = true,
        Lazy<IEnumerable<WatermarkElement>> watermarks = null, FormAgencyLevel formAgencyLevel = FormAgencyLevel.None)
    {
        // The form must not be null here, since its MasterName is read at once.
        ParentName = form.MasterName;
        Name = name;
        Nickname = string.Empty;
        ShouldPrint = shouldPrint;
        SupportsPageGrouping = true;
        AgencyType = formAgencyLevel;
        GroupCategory = groupCategory;
        _sheet = sheet;
        _form = form;
        _renderer = renderer;
        _printArea = printArea;
        PageCategory = pageCategory;
        _formulaEvaluator = formulaEvaluator;
        ShouldPrintWatermarks = shouldPrintWatermark;
        CustomWatermark = null;
        _watermarks = watermarks;
        _page = page;
        _layoutCoords = layoutCoords;
        DuplexPrintOption = duplexPrintOption;
        Margins = margins;
        // Signature and user-copy pages belong to no duplex group. Every other sheet is grouped by
        // its form's table name.
        if (PageCategory == PageCategory.SignaturePage | PageCategory == PageCategory.UserCopy)
        {
            DuplexGroupName = string.Empty;
        }
        else
        {
            DuplexGroupName = _form.TableName;
        }
    }

    ~PrintableSheetArea()
    {
        Dispose(false);
    }

    #region IPrintableItem

    /// <summary>
    ///     Bookmark data used to set bookmarks and comments in aggregate printed pdf.
    /// </summary>
    public BookmarkData BookmarkData { get; set; }

    /// <summary>
    ///     Name of duplex group this item belongs to.
    /// </summary>
    public string DuplexGroupName { get; set; }

    /// <summary>
    ///     Name of the parent of this form.  Typically this is the form type from the form's metadata (MasterName property).
    /// </summary>
    public string ParentName { get; private set; }

    /// <summary>
    ///     Name of the associated form (as typically displayed to the user).
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    ///     Nickname of the form.  Users can enter a form's nickname using the nickname cell if present in the form.
    /// </summary>
    public string Nickname { get; private set; }

    /// <summary>
    ///     Indicates the option of the duplex printing.
    /// </summary>
    public DuplexPrintOption DuplexPrintOption { get; set; }

    /// <summary>
    ///     Indicates whether the print wizard should include this item for grouping with child items.
    /// </summary>
    public bool SupportsPageGrouping { get; set; }

    /// <summary>
    ///     Indicates whether this item can support direct render target drawing (as opposed to rendering to a document).
    /// </summary>
    public bool SupportsDirectRendering => true;

    /// <summary>
    ///     Gets the visual representation of the print model.
    /// </summary>
    /// <returns>Visual of the aggregate print model.</returns>
    public Visual GetVisual(IPrintLayout deviceLayout)
    {
        return GetVisual(deviceLayout, new Point(0, 0));
    }

    /// <summary>
    ///     Gets the visual representation of the print model.
    /// </summary>
    /// <returns>Visual of the aggregate print model.</returns>
    public Visual GetVisual(IPrintLayout deviceLayout, Point offset)
    {
        var drawingVisual = new DrawingVisual();
        using (var drawingContext = drawingVisual.RenderOpen())
        {
            var target = new WpfDrawingContextStaticRenderTarget(drawingContext, _layoutCoords);
            target.BeginSheet(target.TargetCoordinates.PrintableCoordinates);
            RenderItem(target, deviceLayout, offset);
            target.EndSheet();
        }

        return drawingVisual;
    }

    /// <summary>
    ///     Indicates the options to use when printing the visual.
    /// </summary>
    /// <returns></returns>
    public PrintOptions GetVisualPrintOptions(IPrintLayout deviceLayout)
    {
        var isGroupTitlePage = PageCategory == PageCategory.SignaturePage;
        var isCopyrightPage = PageCategory == PageCategory.UserCopy;
        // The options are tested as bit flags, so Landscape can be combined with other options
        // such as DynamicSize.
        var isRotated = ((int)_printArea.Options & (int)PrintAreaOptions.Landscape) != 0;
        var paperSize = _printArea.PaperSize.GetPageMediaSizeName();
        // The item-sized viewport applies only to signature and user-copy pages that are not
        // rotated, have items and support grouping. Every other case uses the device viewport for
        // the paper size, and is rotated only when the device can mix orientations.
        if (!isGroupTitlePage && !isCopyrightPage || isRotated || _page is null ||
            _page.Items is null || !_page.Items.Any() || !this.SupportsPageGrouping)
            return new PrintOptions(deviceLayout.GetDeviceViewport(paperSize),
                isRotated && deviceLayout.SupportsMixedPageOrientation, paperSize);

        // We don't actually print these from the same layout coords we pass into here.
        // Print coords are set separately outside this function.

        var items = _page.Items.ToList();
        // The custom viewport is sized to the furthest bottom-right corner of any item, including
        // its print offset. An item ending at (500,700) with offset (10,20) gives 510×720; with
        // margins of (48,48) the viewport becomes 558×768.
        var x = items.Max(i => i.Location.BottomRight.X + i.PrintOffset.X);
        var y = items.Max(i => i.Location.BottomRight.Y + i.PrintOffset.Y);

        // For whatever reason, WPF printing reserves a lot of margin space for the top and left when rending,
        // so we need to add the margin space back into the print option viewport.
        return new PrintOptions(new Rect(0, 0, x + Margins.X, y + Margins.Y), false, PageMediaSizeName.NorthAmericaLetter);
    }

    /// <summary>
    ///     Gets the ILayoutTargetCoordinates that were used to render this sheet.  This will be the same coordinates as the
    ///     ones used in GetVisual().
    /// </summary>
    public ILayoutTargetCoordinates GetTargetCoordinates(IPrintLayout deviceLayout)
    {
        return _layoutCoords;
    }

    /// <summary>
    ///     Enables direct rendering of this item on the passed render target.
    /// </summary>
    /// <param name="target">Render target to draw up on</param>
    /// <param name="deviceLayout">Layout information about the print device</param>
    /// <param name="offset">Offset to draw as</param>
    /// <returns>Signature blocks that were encountered during the rendering process</returns>
    public IEnumerable<SignatureBlock> RenderItem(
        IDirectDrawRendererTarget target, IPrintLayout deviceLayout, Point offset)
    {
        IEnumerable<SignatureBlock> signatureCells = null;
        try
        {
            var isRotated = ((int)_printArea.Options & (int)PrintAreaOptions.Landscape) != 0;
            var shouldUseDynamicSize = ((int)_printArea.Options & (int)PrintAreaOptions.DynamicSize) != 0;

            // transpose the device layout dimensions if we want this sheet to be printed rotated 90 degrees         
            var transposedLayout = isRotated ? (IPrintLayout)new PrintLayoutTransposed(deviceLayout) : deviceLayout;

            if (isRotated && !deviceLayout.SupportsMixedPageOrientation)
            {
                // The sheet is first turned -90 degrees, which moves it above the page's top edge,
                // and then shifted down by the paper width in WPF units (96 per inch) to bring it
                // back onto the page. For an 8.5-inch width the shift is 816 units. The translate
                // is pushed before the rotate, so it applies after the rotation.
                target.PushTransform(new TranslateTransform(0, Dimension.WpfPointsPerInch * _layoutCoords.PaperCoordinates.ModelViewport.Width.Inches));
                target.PushTransform(new RotateTransform(-90));
            }
            else if ((int)offset.Y != 0)
            {
                // Printing is in single page (aggregate) mode... don't do this at the top of the page though since
                // they may not be on the same page.
                target.PushTransform(new TranslateTransform(0, offset.Y));
            }

            var watermarks = Enumerable.Empty<LayedOutTextWatermark>();
            if (_form is not null && (int)offset.Y == 0)
            {
                var paperSize = _printArea.PaperSize.GetPageMediaSizeName();
                var viewport = transposedLayout.GetDeviceViewport(paperSize);
                if (PageCategory == PageCategory.UserCopy || PageCategory == PageCategory.SignaturePage)
                {
                    //if there are visible items in the page then render the page's form metadata header
                    if (_page is not null && !_page.Items.IsEmpty())
                    {
                        var printName = GetPrintHeaderName(_form);

                        if (!string.IsNullOrWhiteSpace(printName))
                            target.DrawText(printName, TextFormat.DefaultFormat, viewport.TopLeft);

                        // When sensitive information is masked, only the ID is left out; the name
                        // is still drawn.
                        if (!_renderer.MaskSensitiveInformation)
                        {
                            var printNum = GetPrintHeaderId(_form);

                            if (!string.IsNullOrWhiteSpace(printNum))
                            {
                                var width = TextFormat.DefaultFormat.CreateFormattedText(printNum, 9,
                                        Brushes.Black, TextFormattingMode.Ideal, false).Width;
                                // The ID is right-aligned by measuring its width at size 9 and
                                // placing it that far left of the viewport's right edge.
                                var loc = new Point(viewport.Right - width, viewport.TopLeft.Y);
                                target.DrawText(printNum, TextFormat.DefaultFormat, loc);
                            }
                        }
                    }
                }

                if (PageCategory == PageCategory.UserCopy)
                {
                        if (_page is not null && !_page.Items.IsEmpty())
                        {
                            var copyright = ResolveCopyright();
                            var formatted = TextFormat.DefaultFormat.CreateFormattedText(copyright, 9,
                                Brushes.Black, TextFormattingMode.Ideal, false);
                            // The footer is centred across the viewport width and sits on its
                            // bottom edge. A 816-wide viewport and 200-wide text give x = 308.
                            var x = viewport.Width / 2 - formatted.Width / 2;
                            var y = viewport.Bottom - formatted.Height;
                            target.DrawText(copyright,
                                TextFormat.DefaultFormat, new Point(x, y));
                        }
                }

                // When rotation is done by the pushed transforms, watermarks are laid out in the
                // device's own viewport rather than the transposed one.
                var wmViewport =
                    isRotated && !deviceLayout.SupportsMixedPageOrientation
                        ? deviceLayout.GetDeviceViewport(paperSize)
                        : viewport;
                watermarks = GetWatermarks(wmViewport, Dimension.WpfPointsPerInch);
            }

            using (var printLayout = _sheetLayoutFactory(_sheet, _formulaEvaluator))
            {
                // Margins are pushed before any scale, so the margin offset itself is never
                // scaled. A page scale of 1.5 with a margin of 48 still starts the content 48
                // units in.
                if (!Margins.X.Equals(0) || !Margins.Y.Equals(0))
                {
                    target.PushTransform(new TranslateTransform(Margins.X, Margins.Y));
                }
                if (shouldUseDynamicSize)
                {
                    // For forms printed in aggregates, we want to scale fonts and images based on how much larger they are than the
                    // screen resolution.  For forms that fit within the horizontal length of the print area, we don't want to
                    // scale the output unless it's to maintain proportionaility.
                    if (_page is not null && (!_page.PageScaleX.Equals(1) ||
                                              !_page.PageScaleY.Equals(1)))
                        target.PushTransform(new ScaleTransform(_page.PageScaleX, _page.PageScaleY));
                }
                // The mapping is set after all transforms are pushed, so it uses the target's
                // coordinates as they stand here.
                printLayout.SetViewportMapping(target.TargetCoordinates.PrintableCoordinates);
                printLayout.Watermarks = watermarks;
                // Special graphics are rendered from here but are handled in the SheetLayout in the sheet loading process.
                // We need to do a final pass on the graphic sheet items here their transformed by layout paginator.
                printLayout.CustomGraphics = GetCustomGraphics(target.TargetCoordinates, offset);
                // Autosizing happens only when the device allows it and this item asks for it.
                printLayout.AutosizeUserCells = deviceLayout.AllowAutosize && AutosizeUserCells;
                signatureCells = _page == null ? _renderer.Render(target, target.TargetCoordinates.PrintableCoordinates, printLayout) : _renderer.Render(target, target.TargetCoordinates.PrintableCoordinates, printLayout, _page);
            }

            // Pops everything pushed above (rotation or offset, margins, scale), so the target is
            // left as it was before this item.
            target.PopAllAndClearState();
        }
        catch (Exception)
        {
            throw;
        }

        // The result is never null; an empty sequence stands in for no signature blocks.
        return signatureCells ?? Enumerable.Empty<SignatureBlock>();
    }

    private string ResolveCopyright()
    {
        var copyrightWb = _form.Formset.FindForm(f => f.MasterId.Name == "HIDDENWB");
        if (copyrightWb is null)
        {
            return Resources.CopyrightNotice;
        }
        var copyrightCell = copyrightWb.GetCellByName("Copyright");
        if (copyrightCell is null)
        {
            return Resources.CopyrightNotice;
        }
        var copyright = copyrightCell.Value.AsString;
        if (string.IsNullOrEmpty(copyright))
        {
            return Resources.CopyrightNotice;
        }
        return copyright;

    }

    /// <summary>
    ///     Deep clones this printable item into another instance.
    /// </summary>
    /// <returns></returns>
    public IPrintableItem Clone()
    {
        // Page, watermark settings, agency level, autosize setting, bookmark data and the layout
        // factory are copied over.
        return new PrintableSheetArea(_sheet, _printArea, Name, _renderer, _form, PageCategory, GroupCategory, ShouldPrint, _layoutCoords, Margins, _formulaEvaluator, DuplexPrintOption, _page, ShouldPrintWatermarks, _watermarks, AgencyType)
        {
            BookmarkData = this.BookmarkData,
            AutosizeUserCells = this.AutosizeUserCells,
            CustomWatermark = this.CustomWatermark,
            _sheetLayoutFactory = this._sheetLayoutFactory
        };
    }

    /// <summary>
    ///     Indicates whether this item should be printed or be available for deselection.
    /// </summary>
    public bool ShouldPrint { get; set; }

    /// <summary>
    ///     Indicates whether cells marked as autosize are resized to the text.
    /// </summary>
    public bool AutosizeUserCells { get; set; }

    public PageCategory PageCategory { get; private set; }

    public FormAgencyLevel AgencyType { get; private set; }

    public PrintGroupCategory GroupCategory { get; private set; }

    #endregion

    #region IPrintAreaWatermarkSupport

    public bool ShouldPrintWatermarks { get; set; }

    public LayedOutTextWatermark CustomWatermark { get; set; }

    #endregion

    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// A second call does nothing. The finalizer path only sets the flag, because the referenced
    /// objects may already be finalized.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            // Suppress the finalizer since we're being disposed
            GC.SuppressFinalize(this);
            _sheet = null;
            _renderer = null;
            _printArea = null;
            _form = null;
            _formulaEvaluator = null;
            _layoutCoords = null;
            _page = null;
            _watermarks = null;
            CustomWatermark = null;
            ParentName = null;
            Name = null;
            Nickname = null;
        }

        _disposed = true;
    }


    private IEnumerable<GraphicImageSheetItem> GetCustomGraphics(
        ILayoutTargetCoordinates targetCoordinates, Point offset)
    {
        if (targetCoordinates is null || _form is null)
        {
            return Enumerable.Empty<GraphicImageSheetItem>();
        }

        var modelViewport = targetCoordinates.PrintableCoordinates;

        // The custom graphics are keyed by the sheet's presentation name. A null result means the
        // sheet has none.
        var graphics = _form.Metadata.GetCustomUserDataAs<GraphicImageSheetItem>(_sheet.SheetPresentation.Name);
        if (graphics is null)
        {
            return Enumerable.Empty<GraphicImageSheetItem>();
        }

        // The ideal X and Y coordinates are the diff between the model and device view port offsets.
        // There are diffs because printing page form sets are much different sizes than scree form sets.
        var xOffset = Math.Abs(modelViewport.DeviceViewport.Left -
            modelViewport.ModelViewport.Left.WpfUnits);
        var yOffset = Math.Abs(modelViewport.DeviceViewport.Top -
            modelViewport.ModelViewport.Top.WpfUnits);

        return graphics.Select(customGraphic =>
        {
            // Each graphic is moved up by 10% of its Y and shrunk by 10% of its height, with a
            // further 3-unit nudge on both axes. At Y 200 and height 50, it moves up 20 and loses
            // 5 in height. The result is materialized, so these changes are applied once however
            // often the layout enumerates it.
            var margin = customGraphic.Location.Y *
                0.1; // Inset the graphic (sometimes they overflow into the other pages.)
            var heightOffset = customGraphic.Location.Height *
                0.1; // Proportionately shrink the graphic.
            customGraphic.GraphicImage.TopLeft = new Point(customGraphic.Location.X + xOffset + 3, customGraphic.Location.Y - yOffset - margin + 3);
            customGraphic.GraphicImage.Height -= heightOffset;
            return customGraphic;
        }).ToList();
    }

    /// <summary>
    ///     Gets the watermarks for the given viewport / dpi
    /// </summary>
    /// <param name="window"></param>
    /// <param name="verticalDpi"></param>
    /// <returns></returns>
    private IEnumerable<LayedOutTextWatermark> GetWatermarks(Rect window, int verticalDpi)
    {
        var layedOutWatermarks = new List<LayedOutTextWatermark>();
        if (ShouldPrintWatermarks)
        {
            // Watermarks from cells take precedence. The custom watermark is used only when no
            // cell watermark is printable with non-empty text. A null lazy value counts as none.
            var cellWatermarks = (_watermarks?.Value ?? Enumerable.Empty<WatermarkElement>())
                .Where(wm => wm.ShowOnPrint &&
                             !string.IsNullOrEmpty(wm.Text)).ToList();
            if (cellWatermarks.Count > 0)
            {
                layedOutWatermarks.AddRange(cellWatermarks.Select(w => new LayedOutTextWatermark
                {
                    Text = w.Text,
                    Format = new TextFormat(w.Format.Weight, w.Format.Size, w.Format.Family, w.Format.Italic,
                        w.Format.Underline, w.Format.Strikethrough, w.Format.Stretch,
                        TextFormat.WatermarkPrintDefaultFormat.TextColor),
                    Orientation = w.Orientation,
                    Opacity = w.Opacity,
                    VerticalDpi = verticalDpi,
                    Window = window
                }));
            }
            else if (CustomWatermark is not null)
            {
                // The shared custom watermark object is changed in place to the current window and
                // DPI.
                CustomWatermark.VerticalDpi = verticalDpi;
                CustomWatermark.Window = window;
                layedOutWatermarks.Add(CustomWatermark);
            }
        }

        return layedOutWatermarks;
    }

    /// <summary>
    ///     Resolve the form name when printing.  Used for rendering the page headers.
    /// </summary>
    /// <param name="form"></param>
    /// <returns></returns>
    private static string GetPrintHeaderName(IForm form)
    {
        // The XName cell is used first and the signature form's Name cell second. Non-string
        // values count as missing, and null is returned when neither gives one.
        var printNameCell = form.GetCellByName("XName");
        var printName = printNameCell != null && printNameCell.Value.IsString ? printNameCell.Value.AsString : null;

        if (string.IsNullOrEmpty(printName))
        {
            var signatureForm = form.Formset.GetSignatureForm();
            var taxpayerNameCell = signatureForm.HasValue ? signatureForm.Value.GetCellByName("Name") : null;
            printName = taxpayerNameCell != null && taxpayerNameCell.Value.IsString
                ? taxpayerNameCell.Value.AsString
                : null;
        }

        return printName;
    }

    /// <summary>
    ///     Resolve the id number when printing.  Used for rendering the page headers.
    /// </summary>
    /// <param name="form"></param>
    /// <returns></returns>
    public static string GetPrintHeaderId(IForm form)
    {
        // The XIDNum cell is used first and the signature form's IDNum cell second. Non-string
        // values count as missing, and null may be returned.
        var printNumCell = form.GetCellByName("XIDNum");
        var printNum = printNumCell != null && printNumCell.Value.IsString ? printNumCell.Value.AsString : null;

        if (string.IsNullOrEmpty(printNum))
        {
            var signatureForm = form.Formset.GetSignatureForm();
            var taxpayerNumCell = signatureForm.HasValue ? signatureForm.Value.GetCellByName("IDNum") : null;
            printNum = taxpayerNumCell != null && taxpayerNumCell.Value.IsString
                ? taxpayerNumCell.Value.AsString
                : null;
        }

        return printNum;
    }

    public Printing.Models.FormSource FormSource => Printing.Models.FormSource.SpecificSheet;

    public string TableName => _form?.TableName;

    public string SheetName => _sheet?.SheetPresentation?.Name;
}
