/*
 * Declares the form view model without concrete view types. It is keyed by FormKey, tracks the
 * active cell and the active sheet view, and moves between view locations given as uniform ids. It
 * can close the form or single sheet views by instance id, list sheet views and sheet names, and
 * expose the form and its presentation metadata.
 */
using Prism.Events;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Model;
using Sollavo.Core.Values;
using Sollavo.Runtime.Diagnostics;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using Sollavo.Runtime.UniformIds;
using System.Reactive.Subjects;

namespace Sollavo.Runtime.UI.ViewModel
{
    /// <summary>
    /// This interface defines a view model of a basic form, which has no ties to the model object (IForm)
    /// </summary>
    public interface IFormViewModel : INotifyPropertyChanged, IViewStateStore, IDisposable
    {
        #region Properties
        FormKey FormKey { get; }

        IActiveCellViewModel ActiveCellView { get; }
        IObservable<IActiveCellViewModel> ActiveCellViewChanged { get; }
        #endregion // Properties

        #region Methods
        void Close();
        void CloseSheetView(Guid viewInstanceId);

        bool SetActiveSheetView(Guid sheetViewInstanceId);
        IEnumerable<IUniformId> GetViewLocations(IUniformId element);
        /// <summary>
        /// Narrows the result of GetViewLocations to one location, chosen with the given
        /// ViewLocationHints flags.
        /// </summary>
        IUniformId GetViewLocation(IUniformId element, ViewLocationHints hintFlags);
        /// <summary>
        /// doNotFocus defaults to false, so a caller that wants to change the location without
        /// moving focus has to pass true.
        /// </summary>
        bool SetActiveViewLocation(IUniformId location, bool doNotFocus = false);
        bool IsLocationOnForm(IUniformId location);

        bool SetActiveView(FocusNavigationDirection direction, ISimpleSheetViewModel current = null);

        ISheetViewModel ActiveSheetView { get; }
        IEnumerable<ISheetViewModel> GetSheetViews();

        /// <summary>
        /// includeHidden defaults to false, so hidden sheets are left out unless a caller asks for
        /// them.
        /// </summary>
        IEnumerable<string> GetSheetNames(bool includeHidden = false);
        ISheetSectionCursorProvider SheetSectionCursorProvider { get; }
        IMetadata FormPresentationMetadata { get; }
        IForm Form  { get; }
        void InitializeViewModel();
        void NotifyActiveCellViewChanged();
        #endregion // Methods
    }
}
