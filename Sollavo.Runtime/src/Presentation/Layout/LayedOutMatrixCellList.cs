/*
 * Specializes the Wrinkle collection for matrix cells keyed by ViewPosId. It supplies a factory
 * that builds a cell for a given position, plus the item-to-key and key-to-key comparisons.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formatting;

namespace Sollavo.Runtime.Presentation.Layout
{
	public class LayedOutMatrixCellList : Wrinkle<LayedOutMatrixCell, ViewPosId>
	{
    private readonly ICalcModelAdaptor _calcModelAdaptor;
    private readonly IValueFormattingServices _formattingServices;

    public LayedOutMatrixCellList(ICalcModelAdaptor calcModelAdaptor, IValueFormattingServices formattingServices)
    {
      _calcModelAdaptor = calcModelAdaptor;
      _formattingServices = formattingServices;
    }

    /// <summary>
    /// Each new cell gets the adaptor and formatting services passed to this list's constructor.
    /// </summary>
    protected override LayedOutMatrixCell CreateItem( ViewPosId pos )
		{
			return new LayedOutMatrixCell( _calcModelAdaptor, _formattingServices, pos );
		}
    /// <summary>
    /// Orders by KeyPosition so that items compare the same way as bare keys do below.
    /// </summary>
    protected override int CompareKey( LayedOutMatrixCell item, ViewPosId pos)
		{
			return item.KeyPosition.CompareTo( pos );
		}

    protected override int CompareKey( ViewPosId key1, ViewPosId key2 )
    {
      return key1.CompareTo( key2 );
    }
	}
}
