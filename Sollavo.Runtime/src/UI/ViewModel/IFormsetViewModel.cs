/*
 * Declares the formset view model that UI elements use. It exposes the formset model and its
 * active form, sheet and cell views, and moves between view locations given as uniform ids. It
 * also adds forms by master id, triggers recalculation, and serves validation rules and cell
 * navigation targets. It reports attachment additions and removals as strings, and carries undo
 * state with a settable item limit.
 */
using Prism.Events;
using Sollavo.Core.Metadata;
using Sollavo.Core.Model;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Diagnostics;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;
using Sollavo.Runtime.UniformIds;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Reactive.Linq;
using Sollavo.Runtime.Calculation;

namespace Sollavo.Runtime.UI.ViewModel
{
    /// <summary>
    /// Provides for the suifficetn managemnet of the form and sheet views utilized by UI elements
    /// to display the content/data elements of a form/formset
    /// </summary>
    public interface IFormsetViewModel :
        INavigable<Guid>,
        IActiveViewModelInfoProvider,
        INotifyPropertyChanged,
        IDisposable
    {
        #region Properties
        IActiveCellViewModel ActiveCellView { get; }

        bool SetActiveFormView(FormKey form);

        IEnumerable<IUniformId> GetViewLocations(IUniformId element);
        IUniformId GetViewLocation(IUniformId element, ViewLocationHints hintFlags);
        /// <summary>
        /// doNotFocus defaults to false, so focus moves unless a caller passes true.
        /// </summary>
        bool SetActiveViewLocation(IUniformId location, bool doNotFocus = false);
        bool IsLocationOnFormset(IUniformId location);

        #region Events
        IObservable<IActiveCellViewModel> ActiveCellViewChanged { get; }
        IObservable<String> AttachmentAdded { get; }
        IObservable<String> AttachmentRemoved { get; }
        #endregion // Events

        // Formset model
        IFormset Formset { get; }

        /// <summary>
        /// Typed as the non-generic view models; IFormsetViewModel with three type parameters
        /// re-declares ActiveFormView and ActiveSheetView as settable properties of the concrete
        /// types.
        /// </summary>
        IFormViewModel ActiveFormView { get; }
        ISheetViewModel ActiveSheetView { get; }

        void AddForm(FormMasterId id);

        void Recalculate();
        IValidationRuleProvider ValidationRuleProvider { get; }

        String Name { get; set; }

        IEnumerable<NavigationTarget> GetCellNavigationTargets(ICell cell, String navigationMode);
        /// <summary>
        /// Takes the same cell and mode arguments as GetCellNavigationTargets, so it can serve as a
        /// check before asking for the targets.
        /// </summary>
        bool HasCellNavigationTargets(ICell cell, String navigationMode);

        void InitializeViewModel();
        void NotifyActiveCellViewChanged();

        IFormsetInspector Inspector { get; set; }

        int MaxUndoItems { get; set; }
        bool IsUndoInProgress { get; set; }
        bool CanUndo { get; }
        void Undo();

        bool FormsetIsClosing { get; }
        #endregion // Properties
    }
}
