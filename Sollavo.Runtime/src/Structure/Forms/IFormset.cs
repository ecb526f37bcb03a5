using System;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms
{
  /// <summary>
  /// Initially, formsets were hard-coded. They had lists of form classes, sheet enums, etc. This
  /// interface represents the 'compiled' version of a formset at run time.
  /// </summary>
  public interface IFormset : IDisposable, INavigable<string>, INavigableByUniformId, IHasUniformId,
    IIdentifiable<string>, IActiveFormsetElement, IFormProvider, IHasPersistableFormsetData, IHasMetadata,
    ICanResolveReferences, IMetadataItemProvider, IHasVariableSet, IHasReferenceCreator, IHasFormsetInspector, IAttachmentItemProvider,
    IHasModifiedFlag
  {
    /// <summary>
    /// The name of the formset.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// The id of the formset.
    /// </summary>
    FormsetId Id { get; set; }

    /// <summary>
    /// Provides access to the data that backs the forms.
    /// </summary>
    IFormsetData Data { get; }

    /// <summary>
    /// All of the forms contained in this formset.
    /// </summary>
    IEnumerable<IForm> Forms { get; }

    /// <summary>
    /// The number of forms in this formset.
    /// </summary>
    int FormCount { get; }

    /// <summary>
    /// Retrieve a form by its key.
    /// </summary>
    IForm GetForm(FormKey key);

    /// <summary>
    /// Retrieve a form based on the form's master name. Note that this is not guaranteed to use
    /// the least potent key for indexing since throughout the history of the formsets some have
    /// enforced one-of-each or allow for multiple instances of a given form.
    /// </summary>
    IForm GetForm(string name);

    /// <summary>
    /// Find a form using a predicate.
    /// </summary>
    IForm FindForm(Func<IForm, bool> predicate);

    /// <summary>
    /// Creates a form by name.
    /// </summary>
    IForm CreateForm(string name);

    /// <summary>
    /// Creates and adds a form from a master.
    /// </summary>
    IForm AddForm(FormMasterId masterId, IFormData formData = null, int? instanceId = null);

    /// <summary>
    /// Removes the referenced form from this formset.
    /// </summary>
    void DeleteForm(FormKey formKey);

    /// <summary>
    /// Removes the specified form from this formset.
    /// </summary>
    void RemoveForm(IForm form);

    /// <summary>
    /// Notifies observers that the formset is closing.
    /// </summary>
    IObservable<FormsetId> FormsetClosing { get; }

    /// <summary>
    /// Adds a new attachment to the formset.
    /// </summary>
    /// <remarks>See documentation for <see cref="IAttachmentProvider.AddAttachment"/>.</remarks>
    IAttachment AddAttachment(string name);

    /// <summary>
    /// Looks up an attachment by name; pairs with AddAttachment and RemoveAttachment, which share
    /// the same name key.
    /// </summary>
    IAttachment GetAttachment(string name);

    /// <summary>
    /// Removes an attachment from the formset by name, if it pre-exists, and notifes observers.
    /// </summary>
    /// <remarks>See documentation for <see cref="IAttachmentProvider.RemoveAttachment"/>.</remarks>
    void RemoveAttachment(string name);

    /// <summary>
    /// The attachments that belong to the formset.
    /// </summary>
    IEnumerable<IAttachment> Attachments { get; }

    /// <summary>
    /// Notifies observers of an attachment addition.
    /// </summary>
    /// <remarks>See documentation for <see cref="IAttachmentProvider.AttachmentAdded"/>.</remarks>
    IObservable<string> AttachmentAdded { get; }

    /// <summary>
    /// Notifies observers of an attachment removal.
    /// </summary>
    /// <remarks>See documentation for <see cref="IAttachmentProvider.AttachmentRemoved"/>.</remarks>
    IObservable<string> AttachmentRemoved { get; }

    /// <summary>
    /// Used to manage the active view model such as UserInterfaceNotifier
    /// </summary>
    IActiveViewModelInfoProvider ActiveViewModelInfoProvider
    {
      // Settable so the host can attach the view-model source after the formset is built; the
      // formset reads selection and form view models through it.
      get;
      set;
    }

    /// <summary>
    /// Retrieves a node that represents a formset-level (special) precedent. 
    /// </summary>
    /// <remarks>
    /// These are the precedents that don't get added to the common cell matrix (and by extension
    /// are hardly ever used by the UI). This is where we put calc nodes that represent things like
    /// environment variables. Basically, if it lives at the formset level it goes here and if it
    /// lives in a sheet it goes into the matrix.
    /// </remarks>
    IHasCalculationNode GetSpecialPrecedent(string name);

    /// <summary>
    /// Overload that returns every special precedent of the given type that matches the name,
    /// rather than a single node.
    /// </summary>
    IEnumerable<KeyValuePair<string, IHasCalculationNode>> GetSpecialPrecedent(string name, PrecedentType type);

    /// <summary>
    /// Host used when parsing formula text against this formset.
    /// </summary>
    IParsingHost ParsingHost { get; }

    /// <summary>
    /// Context shared by the calculation nodes of this formset.
    /// </summary>
    ICalculationContext CalculationContext { get; }

    /// <summary>
    /// FormPreLoaded fires before FormLoaded for the same form; FormLoadFailed carries only the
    /// master id because no form instance exists.
    /// </summary>
    IObservable<IForm> FormPreLoaded { get; }
    IObservable<IForm> FormLoaded { get; }
    IObservable<FormKey> FormRemoved { get; }
    IObservable<FormMasterId> FormLoadFailed { get; }
    IObservable<TransplantEventArgs> FormTransplant { get; }
    /// <summary>
    /// Raised after a recalculation pass; UI observers refresh from this rather than from
    /// individual cell writes.
    /// </summary>
    IObservable<RecalculatedEventArgs> Recalculated { get; }
    IObservable<MessageBoxRequest> MessageBoxRequest { get; }
    IObservable<GenEventData> GenEvent { get; }
    /// <summary>
    /// Requests for environment variable values, which live as special precedents of type Envvar.
    /// </summary>
    IObservable<ApplicationDataRequest> EnvironmentVariableRequest { get; }

    /// <summary>
    /// BeforeLoadWb lets observers weigh in, and ConfirmLoadWbOperation returns whether the
    /// operation may go ahead.
    /// </summary>
    IObservable<LoadWbConfirmEventArgs> BeforeLoadWb { get; }
    bool ConfirmLoadWbOperation(LoadWbConfirmEventArgs args);

    /// <summary>
    /// Marks a special precedent as changed so its dependents go stale; call Update or Recalculate
    /// afterwards to see new values.
    /// </summary>
    void SetSpecialPrecedentChanged(string name, PrecedentType type);

    /// <summary>
    /// If the returned <see cref="IDisposable">undoable</see> is disposed while 
    /// <param name="updateCondition"></param> evaluates to true, DeferredRecalculate will be called,
    /// otherwise Update will be called.
    /// </summary>
    IDisposable BatchUpdate(Func<bool> updateCondition = null);

    /// <summary>
    /// With forceFullRecalc every calculation runs, not only stale ones; unlike Update this does
    /// not state that observers are notified.
    /// </summary>
    void Recalculate(bool forceFullRecalc = false);

    /// <summary>
    /// Recalculates stale calculations followed by notifying observers that
    /// changes have occurred.
    /// </summary>
    void Update(bool forceFullRecalc = false);

    /// <summary>
    /// When true, temporary participants stay dormant until ActivateTemporaryParticipants wakes
    /// them.
    /// </summary>
    bool MakeCalcsDormant { get; }

    /// <summary>
    /// Allows a caller to wake up dormant calculations by type without triggering recalcs.
    /// </summary>
    /// <see cref="DormantType"/>
    void ActivateTemporaryParticipants(DormantType dormantTypes);

    /// <summary>
    /// Allows caller to deactivate temporary participants (makes active ones dormant) so
    /// that each time formset.Update() is called they will recalc without triggering recalc.
    /// </summary>
    void DeactivateTemporaryParticipants();

    /// <summary>
    /// Turns a parsed formula back into text; names are written relative to the given context, so
    /// the same formula can read differently per context.
    /// </summary>
    string Unparse(INavigableByUniformId context, IFormula formula);

    /// <summary>
    /// The formula is bound to the given context id, which resolves its relative references.
    /// </summary>
    IStandAloneFormula CreateStandAloneFormula(IUniformId context);

    /// <summary>
    /// Emits named references for the watched ids only.
    /// </summary>
    IObservable<INamedReference> ObserveNamedReferences(IEnumerable<IUniformId> toWatch);

    /// <summary>
    /// Starts empty; add ids with StartWatching on the returned observable.
    /// </summary>
    ICellObservable<ICell> CreateCellObservable();

    /// <summary>
    /// Swaps in the data that backs all forms, so call it before forms read their data.
    /// </summary>
    void InitializeFormsetData(IFormsetData formsetData);

    /// <summary>
    /// Notifies cells watching the event slot of the provided triggerid that they should be eval'ed.
    /// Only active runtime participants touching the trigger id will notice the event.
    /// </summary>
    void FireMacro(IUniformId targetid);

    /// <summary>
    /// Diagnostic hook; the view position and selected cell give the command its context.
    /// </summary>
    void SendDebugCommand(string cmd, ViewPosId activeViewPosition, ICell selectedActiveModelCell);

    /// <summary>
    /// Gets all cell precedents for a given target uniformid narrowed down by a specified set
    /// of package nodes represented by a navigation mode string.
    /// </summary>
    IEnumerable<IReference> GetCellPrecedents(IUniformId uniformId, string navigationMode);

    /// <summary>
    /// Gets all cell precedents for a given target uniformid narrowed down by a specified set
    /// of package nodes represented by a navigation mode string.
    /// </summary>
    IEnumerable<IReference> GetCellPrecedents(ICell cell, string navigationMode);

    /// <summary>
    /// Returns true if it is ok to close the formset. To answer this,
    /// sends an event to the app so parallel and dependent elements can
    /// decide whether or not they want to allow the formset to be closed.
    /// Note: This operation is not concerned with preventing the formset from closing.
    /// The Close() operation (on the formset) will return true or false.
    /// If it returns false, then the formset should not have its Dispose() method called.
    /// Returns true if it is ok to close; false otherwise.
    /// </summary>
    bool Close();

    /// <summary>
    /// Provides an observable for listening to changes to one or more cells.
    /// </summary>
    /// <param name="key">The form where the cells are located.</param>
    /// <param name="cellNames">Name of the cells to watch.</param>
    IObservable<ICell> ObserveCellValue(FormKey key, IEnumerable<string> cellNames);

    /// <summary>
    /// Retrieve a cell by fully qualified name.
    /// </summary>
    ICell GetCell(string cellReference);

    /// <summary>
    /// isAdmin selects the admin password rather than the user password; the same flag applies to
    /// SetPassword.
    /// </summary>
    void Verify(string password, bool isAdmin = false);

    /// <summary>
    /// The old password must match before the new one is set.
    /// </summary>
    void SetPassword(string oldPassword, string newPassword, bool isAdmin = false);
  }
}
