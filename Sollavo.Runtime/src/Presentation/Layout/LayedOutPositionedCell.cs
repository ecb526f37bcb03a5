using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Formatting;

namespace Sollavo.Runtime.Presentation.Layout
{
	public class LayedOutPositionedCell : LayedOutCell
	{
    private readonly ViewPosId _id;

    /// <summary>
    /// The model dimension becomes ModelDimensions, and id is returned as SheetUniqueId.
    /// </summary>
    public LayedOutPositionedCell(ICalcModelAdaptor calcModelAdaptor, IValueFormattingServices formattingServices, RectDimension modelDimension, ViewPosId id) : base(calcModelAdaptor, formattingServices)
    {
      _id = id;
      ModelDimensions = modelDimension;
    }

    public long SortIndex
    {
      // Bitwise OR, not a sum: Top 6 and Left 3 give 7.
      get {  return ModelDimensions.Top.FullPrecision | ModelDimensions.Left.FullPrecision; }
    }
    public override ViewPosId SheetUniqueId {  get { return _id; } }
	}
}
