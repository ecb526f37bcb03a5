/*
 * Defines the common shape of one selected item on a sheet: each subclass must supply a uniform id
 * and may override intersection, layout and description.
 */
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public abstract class SelectedItemViewModel : SheetViewModelElementBase
    {
        protected SelectedItemViewModel(SheetViewModel sheet) : base(sheet)
        {
        }

        public abstract IUniformId UniformId { get; }

        /// <summary>
        /// By default an item reports no overlap, so subclasses that don't override this never
        /// match a range test.
        /// </summary>
        public virtual bool IntersectsRange(MatrixRange range)
        {
            return false;
        }

        public virtual void UpdateLayout()
        {
        }

        public virtual string Description => "<Need Desc>";
    }
}
