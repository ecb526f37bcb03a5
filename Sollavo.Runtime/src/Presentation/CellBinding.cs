/*
 * Binds a presentation element to a calculation cell by id. Resolve asks the calc model adaptor
 * for the backing cell and stores both the resolved id and the cell. BoundElement then exposes
 * either that cell or, when RecordNumber selects a row of a table value, the element in that row's
 * first column.
 */
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
    public class CellBinding : ElementBinding, ICellBinding
    {
        private readonly ICalcModelAdaptor _calcModelAdaptor;

        public CellBinding(IUniformId bindingId, ICalcModelAdaptor calcModelAdaptor) : base(bindingId)
        {
            _calcModelAdaptor = calcModelAdaptor;
        }

        public override IRuntimeElement BoundElement
        {
            get
            {
                if (BoundCell == null)
                {
                    return null;
                }

                // RecordNumber counts rows from 1, and 0 or less means the whole cell. A value
                // past NumRows gives null; for example, RecordNumber 4 on a 3-row table returns
                // null. A value that is not a table ignores RecordNumber and returns the cell.
                if (RecordNumber > 0)
                {
                    var runtimeValue = BoundCell.Value;
                    if (runtimeValue.IsTable)
                    {
                        ITable table = runtimeValue.AsTable;
                        if (RecordNumber > table.NumRows)
                        {
                            return null;
                        }

                        return table.GetElement(RecordNumber, 1);
                    }
                }

                return BoundCell;
            }
        }

        protected override void Clear()
        {
            ResolvedBindingId = null;
            BoundCell = null;
        }

        protected override void Resolve()
        {
            ICell cell;

            ResolvedBindingId = _calcModelAdaptor.ResolveBackingCell(BindingId, out cell);
            BoundCell = cell;
        }

        public ICell BoundCell { get; private set; }

        public int RecordNumber { get; set; }
    }
}
