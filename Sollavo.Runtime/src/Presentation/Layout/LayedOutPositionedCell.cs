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
      // Top times 2^32 plus Left, so the index orders by Top, then Left: Top 1 and Left 2 give 4294967298.
      get {  return ((long)ModelDimensions.Top.FullPrecision << 32) + ModelDimensions.Left.FullPrecision; }
    }
    public override ViewPosId SheetUniqueId {  get { return _id; } }
	}
}
