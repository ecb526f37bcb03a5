/*
 * Supplies the shared form view manager's build step for sheets that work through a calculation
 * model adaptor. The base class decides visibility and calls BuildView, which asks the subclass
 * for the adaptor and services and then builds the view with them. It then gives every built view
 * a viewport that maps one default-sized page onto an equally sized device rectangle at the
 * origin. Cell observables come from the same adaptor lookup used when building views.
 */
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using System.ComponentModel.Composition;
using Sollavo.Core;
namespace Sollavo.Runtime.UI.ViewModel
{
    public abstract class FormViewManager<TOwner> : FormViewManagerBase<TOwner>
    {
        protected abstract ISimpleSheetViewModel BuildViewWithAdaptor(TOwner owner, ISheetViewInfo viewInfo,
           INavigableByUniformId viewContext, ISheetPresentation presentation,
           ICalcModelAdaptor adaptor, ISheetViewModelServices services);
        protected abstract ISheetViewModelServices GetSheetViewModelServices(TOwner owner, INavigableByUniformId viewContext);
        protected abstract ICalcModelAdaptor GetCalcModelAdaptor(INavigableByUniformId viewContext);

        protected FormViewManager(Structure.Forms.IForm form, Structure.Forms.Common.FormKey formKey, IFormPresentation formPresentation)
            : base(form, formKey, formPresentation)
        {
        }

        protected override ISimpleSheetViewModel BuildView(TOwner owner, ISheetViewInfo viewInfo, INavigableByUniformId viewContext,
            ISheetPresentation presentation)
        {
            // Arguments run left to right, so GetCalcModelAdaptor is called before
            // GetSheetViewModelServices, and both are called once per built view.
            var view = BuildViewWithAdaptor(owner, viewInfo, viewContext, presentation, GetCalcModelAdaptor(viewContext), GetSheetViewModelServices(owner, viewContext));

            // The model viewport and the device viewport share the same origin and size, so model
            // units map to device units one to one. The int casts drop fractions, so a width of
            // 816.7 WPF units becomes 816.
            view.ViewportMapping = new ViewportMapping()
            {
                ModelViewport = new RectDimension()
                {
                    Top = Dimension.FromWpf(0),
                    Left = Dimension.FromWpf(0),
                    Width = DefaultDimensions.PageWidth,
                    Height = DefaultDimensions.PageHeight
                },
                DeviceViewport = new RectInt()
                {
                    Top = 0,
                    Left = 0,
                    Width = (int)DefaultDimensions.PageWidth.WpfUnits,
                    Height = (int)DefaultDimensions.PageHeight.WpfUnits
                }
            };
            return view;
        }
        public override Structure.Forms.Active.ICellObservable<Structure.Forms.ICell> CreateCellObservable(INavigableByUniformId id)
        {
            // Uses the adaptor for the given context, the same one BuildView would pass for that
            // context.
            return GetCalcModelAdaptor(id).CreateCellObservable();
            
        }
    }
}
