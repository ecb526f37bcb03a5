using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UniformIds;
using System;
using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.UI.ViewModel
{
    /// <summary>
    /// A more explicit version of the IFormsetViewModel interface, parameterized by the concrete types that provide the 
    /// formset view model bahvior (was once used to faciliate maintaining two parallel models, one for WPF, one for Silverlight, prior to combining
    /// the code for performance and maintenance reasons.)
    /// </summary>
    public interface IFormsetViewModel<TFormsetView, TFormView, TSheetView> : IFormsetViewModel, INavigable<Guid> 
        where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
        where TFormView : IFormViewModel<TFormsetView, TFormView, TSheetView>
        where TSheetView : ISheetViewModel<TFormsetView, TFormView, TSheetView>
    {
        /// <summary>
        /// Concrete typed formset view model; members mirror the untyped ones with the concrete
        /// view types.
        /// </summary>
        bool IsEditable { get; set; }
        IEnumerable<TFormView> FormViews { get; }
        IObservable<TFormView> FormViewOpened { get; }
        IObservable<TFormView> FormViewClosing { get; }
        IObservable<FormKey> FormViewClosed { get; }

        void RefreshFormViews();
        TFormView OpenFormView(IForm form);
        void CloseFormView(FormKey formKey);
        TFormView GetFormView(FormKey formKey);

        /// <summary>
        /// When true, jump requests from outside are ignored.
        /// </summary>
        bool IgnoreExternalJumpTo { get; set; }
        TFormView GetFormViewFromViewLocation(IUniformId location);
        TSheetView GetSheetViewFromViewLocation(IUniformId location);

        #region Properties
        TFormView ActiveFormView { get; set; }
        TSheetView ActiveSheetView { get; set; }

        #region Events
        IObservable<TFormView> ActiveFormViewChanged { get; }
        IObservable<TSheetView> ActiveSheetViewChanged { get; }
        /// <summary>
        /// Cancellable events raised before the active sheet or form view changes.
        /// </summary>
        IObservable<Core.Model.CancelEventArgs<TSheetView>> ActiveSheetViewChanging { get; }
        IObservable<Core.Model.CancelEventArgs<TFormView>> ActiveFormViewChanging { get; }
        #endregion // Events
        #endregion // Properties
    }
}
