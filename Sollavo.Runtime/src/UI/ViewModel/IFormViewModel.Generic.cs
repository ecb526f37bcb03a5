/*
 * Declares the strongly typed form view model, which ties a form view to its formset view and its
 * sheet views through three mutually constrained type parameters, so each layer hands back the
 * concrete types of the other two without casts. It is a navigable child of the formset view,
 * keyed by FormKey under a Guid parent key. It owns an observable collection of sheet views and
 * reports sheet view addition, closing, changing, closed ids, activation and activity through
 * observables.
 */
using Prism.Events;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Model;
using Sollavo.Core.Values;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Collections.ObjectModel;
using System.Collections.Immutable;
using System.Windows;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.UI.ViewModel
{
    /// <summary>
    /// Each type parameter is constrained to the generic interface of its own layer over the same
    /// three types, which forces one consistent set of concrete types across formset, form and
    /// sheet views.
    /// </summary>
    public interface IFormViewModel<
        TFormsetView,
        TFormView,
        TSheetView> : IFormViewModel, INavigableChild<IFormsetViewModel<TFormsetView, TFormView, TSheetView>, Guid, FormKey>
        where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
        where TFormView : IFormViewModel<TFormsetView, TFormView, TSheetView>
        where TSheetView : ISheetViewModel<TFormsetView, TFormView, TSheetView>
    {
        TSheetView AddSheetView(INavigableByUniformId viewContext, Guid viewInfoId);

        TFormsetView FormsetView { get; }

        bool IsEditable { get; set; }

        #region Properties
        ObservableCollection<TSheetView> SheetViews { get; }

        #region Methods
        void RefreshSheetViews();
        #endregion // Form Views

        #region Sheet View Methods

        #region Sheet Views
        IObservable<TSheetView> SheetViewAdded { get; }
        IObservable<TSheetView> SheetViewClosing { get; }
        IObservable<Core.Model.CancelEventArgs<TSheetView>> SheetViewChanging { get; }
        IObservable<Guid> SheetViewClosed { get; }

        TSheetView GetSheetView(Guid viewInfoId);
        TSheetView GetSheetViewFromViewLocation(IUniformId location);
        #endregion // Form Views

        IFormViewManager<TFormView> ViewManager { get; }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Hides the read-only ISheetViewModel ActiveSheetView of IFormViewModel with a settable
        /// property of the concrete sheet view type; implementations have to provide both.
        /// </summary>
        TSheetView ActiveSheetView { get; set; }
        IObservable<TSheetView> ActiveSheetViewChanged { get; }

        IObservable<ViewActivity> ActivityChanged { get; }

        bool IsInternal { get; }

        #endregion // Methods
        #endregion
        void Activate();
    }
}
