/*
 * Builds a laid-out positioned cell from a cell presentation by mapping its model position through
 * the sheet's viewport mapping. The screen location comes from the plain device mapping. The print
 * location is built from precise corner points, so fractional positions are kept as floats. Text
 * rectangles start equal to the cell bounds. Binding and formatted text are refreshed last, after
 * the geometry is assigned.
 */
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Formatting;

namespace Sollavo.Runtime.Presentation.Layout
{
  public class PositionedCellLayoutEngine
  {
    private readonly ISheetLayout _sheetLayout;
    private readonly IValueFormattingServices _formattingServices;
    private readonly ICalcModelAdaptor _calcModelAdaptor;

    public PositionedCellLayoutEngine( ISheetLayout sheetLayout, ICalcModelAdaptor calcModelAdaptor, IValueFormattingServices formattingServices )
    {
      _calcModelAdaptor = calcModelAdaptor;
      _sheetLayout = sheetLayout;
      _formattingServices = formattingServices;
    }

    public LayedOutPositionedCell GetLayout(IPositionedCellPresentation cellPresentation)
    {
      var cell = new LayedOutPositionedCell( _calcModelAdaptor, _formattingServices, cellPresentation.Position, cellPresentation.SheetUniqueId)
      {
        CellPresentation = cellPresentation,
        ScreenLocation = _sheetLayout.ViewportMapping.ToDevice( cellPresentation.Position ),
        IsMerged = false
      };

      var upperLeftInDevice = _sheetLayout.ViewportMapping.ToDevicePrecise( cellPresentation.Position.UpperLeft() );
      var lowerRightInDevice = _sheetLayout.ViewportMapping.ToDevicePrecise( cellPresentation.Position.LowerRight() );
      // Width and height are differences of the precise corners: corners (10.5, 4) and (60.25, 24)
      // give a 49.75 by 20 rectangle.
      cell.PrintLocation = new RectFloat( (float)upperLeftInDevice.X, (float)upperLeftInDevice.Y, (float)( lowerRightInDevice.X - upperLeftInDevice.X ), (float)( lowerRightInDevice.Y - upperLeftInDevice.Y ) );
      cell.TextRect = cell.ScreenLocation;
      cell.ModelTextRect = cell.ModelDimensions;
      cell.ModelTextHorizontalCenter = cell.ModelDimensions.Left + cell.ModelDimensions.Width / 2;
      cell.UpdateBinding();
      cell.UpdateFormattedText();
      return cell;
    }
  }
}
