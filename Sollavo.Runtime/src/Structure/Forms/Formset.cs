/*
 * Manages one formset: a keyed collection of forms and of formset-level named variables, all
 * sharing one calculation context, parsing host and function library built in the constructor.
 * InitializeFormsetData must be called once before forms, variables, metadata or attachments are
 * used, because those read the formset data it stores. Forms are built on demand by the form map
 * through ConstructForm, and their static calc forms are resolved through the resolver with a
 * single-entry cache. Update and BatchUpdate recalculate through UpdateInternal, which stores the
 * event arguments that OnFormsetRecalculated later publishes on Recalculated. Named special
 * precedents are calculation nodes that are marked changed when the form list, the variable set or
 * the view-model info provider changes. Close publishes the closing id, completes the streams and
 * disposes everything.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Security.Authentication;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Core.Security;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Functions;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms
{
/// <summary>
/// Acts as the root of the uniform-id tree: GetChild routes form segments to the form map and
/// named-cell segments to the named variables.
/// </summary>
public class Formset : ReferencedObject<FormsetRef, Formset, string>,
    IObjectOwner<Form>,
    INavigableByUniformId,
    IHasUniformId,
    IObjectOwner<FormsetNamedVariable>,
    IFormset,
    IDisposable,
    INavigable<string>,
    IIdentifiable<string>,
    IActiveFormsetElement,
    IFormProvider,
    IHasPersistableFormsetData,
    IHasMetadata,
    ICanResolveReferences,
    IMetadataItemProvider,
    IHasVariableSet,
    IHasReferenceCreator,
    IHasFormsetInspector,
    IAttachmentItemProvider,
    IHasModifiedFlag,
    IVariableSet
{
    /// <summary>
    /// Holds the subscriptions to the context's Recalculated, EnvironmentVariableRequest and
    /// GenEvent streams, and any FormList change subscriptions; it is disposed by both Close and
    /// Dispose.
    /// </summary>
    private readonly CompositeDisposable _subscriptions = new CompositeDisposable();

    private readonly FormsCalculationContext _calculationContext;

    /// <summary>
    /// Emits the formset id once when Close runs, then completes.
    /// </summary>
    private readonly Subject<Client.FormsetId> _formsetClosing = new Subject<Client.FormsetId>();

    private readonly Subject<FormMasterId> _formLoadFailedSubject;
    private readonly Subject<IForm> _formPreLoadedSubject;
    private readonly DisposableObservable<IForm> _formLoadedSubject;
    private readonly DisposableObservable<FormKey> _formRemovedSubject;
    private readonly Subject<TransplantEventArgs> _formTransplantSubject;
    private readonly Subject<GenEventData> _genEventSubject;
    /// <summary>
    /// Keyed by FormKey using the comparer passed to the constructor; on a lookup that must create,
    /// the map builds the Form through ConstructForm.
    /// </summary>
    private readonly ReferencedObjectMap<FormRef, Form, FormKey, Formset, FormsetRef> _forms;
    private readonly NamedReferenceWatcher _namedReferenceWatcher;
    /// <summary>
    /// Keys are variable names carrying the "FormsetVar." prefix added by PrefixReturnVarName;
    /// missing entries are built by CreateNamedFormsetVariable.
    /// </summary>
    private readonly ReferencedObjectMap<FormsetNamedVariableRef, FormsetNamedVariable, string, Formset, FormsetRef> _namedVariables;
    private readonly IParsingHost _parsingHost;
    private readonly IReferenceCreator _referenceCreator;
    private readonly IStaticCalcFormResolver _staticCalcFormResolver;
    private readonly IFunctionLibrary _functionLibrary;
    /// <summary>
    /// Single-entry cache of the last resolved static calc form; AddForm and ConstructForm reset it
    /// to null.
    /// </summary>
    private IStaticCalcForm _cachedStaticCalcForm;
    /// <summary>
    /// Passed into the first RecalculatedEventArgs built by UpdateInternal, then cleared.
    /// </summary>
    private bool _isFirstRecalc = true;
    private IFormsetData _data;
    /// <summary>
    /// True only while InitializeFormsetData walks the stored forms; GetCalcForm attempts its
    /// dev-mode transplant fallback only in that window.
    /// </summary>
    private bool _loadingForms;
    private FormsetId _id;
    #region Attachments
    private readonly Subject<String> _attachmentRemoved;
    private readonly Subject<string> _attachmentAdded;
    private FormsetAttachmentItemProvider _formsetAttachmentItemProvider;
    #endregion

    private readonly Subject<RecalculatedEventArgs> _recalcSubject = new Subject<RecalculatedEventArgs>();
    /// <summary>
    /// Special precedents keyed by name and type; name matching is case-insensitive through
    /// PrecedentKey.
    /// </summary>
    private readonly Dictionary<PrecedentKey, SpecialFormsetPrecedent> _namedPrecedents;
    /// <summary>
    /// Count of open BatchUpdate handles; UpdateInternal does nothing while it is above zero.
    /// </summary>
    private int _batchUpdateNesting;
    /// <summary>
    /// Set by UpdateInternal before recalculating, then published and reset to null by
    /// OnFormsetRecalculated.
    /// </summary>
    private RecalculatedEventArgs _recalcArgs;
    /// <summary>
    /// Bitwise union of every DormantType activated since the last successful deactivation.
    /// </summary>
    private DormantType _activatedDormantTypes;

    /// <summary>
    /// Dictionary key that compares names with OrdinalIgnoreCase and types exactly, so "formlist"
    /// and "FormList" of the same type find the same precedent.
    /// </summary>
    private class PrecedentKey
    {
        public string Name { get; private set; }
        public PrecedentType Type { get; private set; }

        public PrecedentKey(string name, PrecedentType type)
        {
            Name = name;
            Type = type;
        }

        public override bool Equals(object obj)
        {
            var other = obj as PrecedentKey;
            if (other == null)
            {
                return false;
            }

            return other.Name.Equals(Name, StringComparison.OrdinalIgnoreCase) && other.Type == Type;
        }

        public override int GetHashCode()
        {
            // Hashes the name with the same case-insensitive comparer that Equals uses, so keys
            // that are equal always hash alike.
            return Type.GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }
    }

    #region Constructors
    /// <summary>
    /// Uses DefaultFormKeyComparer for form keys.
    /// </summary>
    public Formset(IStaticCalcFormResolver staticCalcFormResolver, FormsetRef reference, bool regressionTestMode = false)
        : this(staticCalcFormResolver, reference, DefaultFormKeyComparer.Instance, regressionTestMode)
    {}
    public Formset(
        IStaticCalcFormResolver staticCalcFormResolver, 
        FormsetRef reference, 
        IEqualityComparer<FormKey> formKeyComparer, 
        bool regressionTestMode = false)
        : base(reference)
    {
        Guid guid;

        // The base id may carry a five-character "Guid:" prefix; it is stripped before parsing,
        // and a name that still fails to parse as a Guid gets a parameterless FormsetId.
        var idToParse = Name.StartsWith("Guid:") ? Name.Substring(5) : Name;

        _id = Guid.TryParse(idToParse, out guid) ? new FormsetId(guid) : new FormsetId();
        _staticCalcFormResolver = staticCalcFormResolver;
        // The map calls ConstructForm for any key it must create.
        _forms = new ReferencedObjectMap<FormRef, Form, FormKey, Formset, FormsetRef>(
            formKeyComparer,
            ConstructForm);

        _namedVariables = new ReferencedObjectMap<FormsetNamedVariableRef, FormsetNamedVariable, string, Formset, FormsetRef>(
            CreateNamedFormsetVariable);

        _referenceCreator = new ActiveModelReferenceCreator();
        _parsingHost = new FormsParsingHost(_referenceCreator);
        _functionLibrary = FunctionLibrary.Create(regressionTestMode);
        _calculationContext = new FormsCalculationContext(this, _parsingHost, _functionLibrary);
        // Every recalculation that finishes in the context is relayed to Recalculated through
        // OnFormsetRecalculated.
        _subscriptions.Add(_calculationContext.Recalculated.Subscribe(OnFormsetRecalculated));
        // Environment-variable requests from the context go to the static Client.Formset handler,
        // along with this formset.
        _subscriptions.Add(EnvironmentVariableRequest.Subscribe(x => Client.Formset.OnGlobalEnvironmentVariableRequest(x, this)));
        _namedReferenceWatcher = new NamedReferenceWatcher(this);

        _formPreLoadedSubject = new Subject<IForm>();
        // Loaded and removed notifications come straight from the form map's add and delete
        // changes; FormPreLoaded is raised only when a caller invokes FirePreFormLoaded.
        _formLoadedSubject = _forms.Changes.ItemsAdded.Cast<IForm>().AsDisposableObservable();
        _formRemovedSubject = _forms.Changes.ItemsDeleted.AsDisposableObservable();
        _formLoadFailedSubject = new Subject<FormMasterId>();
        _formTransplantSubject = new Subject<TransplantEventArgs>();
        _loadWbSubject = new Subject<LoadWbConfirmEventArgs>();

        // Gen events from the context pass through GuardGenEvent before they reach GenEvent
        // subscribers or the global handler.
        _subscriptions.Add(_calculationContext.GenEvent.Subscribe(GuardGenEvent));
        _genEventSubject = new Subject<GenEventData>();

        // Deferred because MetadataValues reads the formset data, which does not exist until
        // InitializeFormsetData runs.
        _metadata = new Lazy<IMetadata>(() => new MetadataAdapter(MetadataValues));

        _attachmentAdded = new Subject<string>();
        _attachmentRemoved = new Subject<string>();

        _namedPrecedents = new Dictionary<PrecedentKey, SpecialFormsetPrecedent>();
        // Dormant calculations default to on; when the app setting is present but does not parse
        // as a boolean, TryParse sets the flag to false, so a value such as "yes" turns dormancy
        // off.
        var makeCalcsDormant = true;
        var makeCalcsDormantString = ConfigurationManager.AppSettings["MakeCalcsDormant"];
        if (!String.IsNullOrEmpty(makeCalcsDormantString))
        {
            Boolean.TryParse(makeCalcsDormantString, out makeCalcsDormant);
        }
        MakeCalcsDormant = makeCalcsDormant;
    }
    /// <summary>
    /// Wraps a plain lookup delegate as the resolver.
    /// </summary>
    public Formset(
        Func<FormMasterId, IStaticCalcForm> staticCalcFormSource, 
        FormsetRef reference,
        bool regressionTestMode = false)
        : this(new DelegateStaticCalcFormResolverAdaptor(staticCalcFormSource), reference, regressionTestMode)
    {}
    #endregion
    
    #region Persistence

    /// <summary>
    /// Bundles the current Id and data for persistence.
    /// </summary>
    public IPersistableFormsetData GetPeristableData()
    {
        return new PersistableFormsetData(Id, Data);
    }

    #endregion
    
    #region ICanResolveReferences Members
    public ICalculationContext CalculationContext
    {
        get { return _calculationContext; }
    }
    #endregion

    #region IFormset Members
    public void FirePreFormLoaded(IForm form)
    {
        _formPreLoadedSubject.OnNext(form);
    }

    /// <summary>
    /// Deletes the Form with the given index. This deletes both the data overlay and the static form.
    /// </summary>
    /// <param name="formKey">
    /// The form key of the form to be deleted.
    /// </param>
    public void DeleteForm(FormKey formKey)
    {
        ((IFormProvider)this).Forms.Delete(formKey);
        // Removes the live form from the map, then its entry from the formset data; unlike
        // RemoveForm, it does not dispose the form object.
        Data.Forms.Delete(formKey);
    }

    /// <summary>
    /// Removes the given Form and disposes it.
    /// </summary>
    /// <param name="form">
    /// The form to be removed.
    /// </param>
    public void RemoveForm(IForm form)
    {
        var formKey = form.FormKey;
        ((IFormProvider)this).Forms.Delete(formKey);
        Data.Forms.Delete(formKey);
        // The form is disposed only after both the map entry and the data entry are gone.
        form.Dispose();
    }

    /// <summary>
    /// Runs once per formset and throws when data is already set. It creates a live form for each
    /// stored form, then creates one named variable for each stored cell.
    /// </summary>
    public void InitializeFormsetData(IFormsetData formsetData)
    {
        if (_data != null)
        {
            throw new InvalidOperationException("Data already set for this formset");
        }
        _data = formsetData;
        _formsetAttachmentItemProvider = new FormsetAttachmentItemProvider(_data);

        _loadingForms = true;

        try
        {
            // A failure on one form is caught and reported through FormLoadFailed with its stored
            // master id, and the loop moves on to the next form; exceptions from the variable loop
            // below are not caught.
            foreach (var formData in _data.Forms.Items)
            {
                try
                {
                    IForm form;
                    using (TrackLoad("Loading form: {0}", formData.Id))
                    {
                        form = ((IFormProvider)this).Forms.GetItem(formData.Id);
                    }

                    // Compares object identity, not value, so the stored master id is replaced
                    // with a new FormMasterId built from the form's id whenever the two are
                    // different instances.
                    if (!ReferenceEquals(formData.MasterId, form.MasterId))
                    {
                        formData.MasterId = FormMasterId.Create(form.MasterId);
                    }
                }
                catch
                {
                    _formLoadFailedSubject.OnNext(formData.MasterId);
                }
            }
        }
        finally
        {
            // Resets in finally so a failure while enumerating the stored forms cannot leave the
            // transplant fallback enabled.
            _loadingForms = false;
        }

        foreach (var variableData in _data.Cells.Items)
        {
            _namedVariables.GetItem(variableData.Id);
        }
    }

    /// <summary>
    /// Looks up the form and sheet without creating them and silently does nothing when either is
    /// missing; otherwise it posts the macro to the recalc event context and recalculates straight
    /// away so the macro runs.
    /// </summary>
    public void FireMacro(IUniformId targetid)
    {
		var matrixRange = targetid.GetMatrixRange();
        
        var form = ((IFormProvider)this).Forms.GetItem(targetid.GetFormKey(), false);
        if (form == null)
        {
            return;
        }
        
        var sheet = ((ISheetProvider)form).Sheets.GetItem(targetid.GetSheetName(), false);
        if (sheet == null)
        {
            return;
        }

        _calculationContext.RecalcEventContext.PostMacro(new SheetMacroCallContext(sheet, matrixRange, true));
        Recalculate();
    }

	public void SendDebugCommand(string cmd, ViewPosId activeViewPosition, ICell selectedActiveModelCell)
	{
        // Only a selected cell that resolves to a MatrixCell is traced; visited flags are cleared
        // first so FollowPrecedents starts a fresh walk, matching on the cell value's string form.
        var cell = selectedActiveModelCell != null ? this.ResolveId(selectedActiveModelCell.UniformId) as MatrixCell : null;

        if (cell != null)
        {
            _calculationContext.NodeList.ClearVisited();
            FollowPrecedents(cell.Value.ToString(), cell.Reference.Node, 0);
        }
	}

    public IEnumerable<IReference> GetCellPrecedents(ICell cell, string navigationMode)
    {
        return GetCellPrecedents(cell.UniformId, navigationMode);
    }

    /// <summary>
    /// Only calculated cells have precedents. When the cell's value has a reflected field, the
    /// result is the indirect references to global names beginning with "JT", plus the precedents
    /// of the cell the reflected reference resolves to (found recursively), or the reflected
    /// array's references. A cell without a reflected field returns all of its referenced items.
    /// Anything else gives an empty sequence.
    /// </summary>
    public IEnumerable<IReference> GetCellPrecedents(IUniformId cellUniformId, string navigationMode)
    {
        ICell valueSlot = this.ResolveId(cellUniformId) as ICell;
        if (valueSlot != null && valueSlot.IsCalculated())
        {
            var reflectedField = GetEnhancedDataFieldVisitor.GetField(RuntimeConstants.ReflectedFieldName, valueSlot.Value);
            if (reflectedField != null)
            {
                var precedents = valueSlot.GetReferencedItems()
                    .Where(thisRef => thisRef.ReferenceType == ReferenceType.Indirect)
                    .Where(thisRef => thisRef.ReferenceUniformId.Segment.Axis == FormsetUniformIdAxis.GlobalName)
                    .Select(thisRef => new {thisRef, name = thisRef.ReferenceUniformId.Segment.GetValue<string>()})
                    .Where(a => a.name.StartsWith("JT"))
                    .Select(a => a.thisRef)
                    .ToList();

                if (reflectedField.IsReference())
                {
                    var reflectedRef = reflectedField.ActualValue<IReference>();   
                    IUniformId cellId;
                    if (ReferenceResolver.TryResolveToCellUniformId(reflectedRef, out cellId, false))
                    {
                        return precedents.Concat(GetCellPrecedents(cellId, navigationMode));
                    }
                }
                else if (reflectedField.IsArrayRef())
                {
                    IValueArrayRef valueArrayRef = reflectedField.ActualValue<IValueArrayRef>();
                    return precedents.Concat(GetReflectedArrayReferences(valueArrayRef));
                }
            }
            else
            {
                return valueSlot.GetReferencedItems();
            }
        }

        return Enumerable.Empty<IReference>();
    }

    /// <summary>
    /// Returns the Default-type precedent for the name, creating it if absent; with "*" and no
    /// Default precedents, FirstOrDefault yields a default pair and the result is null.
    /// </summary>
    public IHasCalculationNode GetSpecialPrecedent(string name)
    {
        return GetSpecialPrecedent(name, PrecedentType.Default).FirstOrDefault().Value;
    }

    /// <summary>
    /// This is an iterator, so the lookup, the creation and any subscription happen only when the
    /// result is enumerated. "*" lists the existing precedents of the given type without creating
    /// any; any other name is found or created.
    /// </summary>
    public IEnumerable<KeyValuePair<string, IHasCalculationNode>> GetSpecialPrecedent(string name, PrecedentType type)
    {
        if (name.Equals("*"))
        {
            foreach (var p in _namedPrecedents.Where(p => p.Key.Type == type))
            {
                yield return new KeyValuePair<string, IHasCalculationNode> (p.Key.Name, p.Value);
            }
        }
        else
        {
            PrecedentKey key = new PrecedentKey(name, type);
            SpecialFormsetPrecedent result;
            if (!_namedPrecedents.TryGetValue(key, out result))
            {
                result = new SpecialFormsetPrecedent(this);
                _namedPrecedents[key] = result;

                // A Default "FormList" precedent subscribes to form additions and deletions when
                // it is first created, so the subscriptions are added only once per formset.
                if (type == PrecedentType.Default)
                {
                    if (String.Equals(name, "FormList", StringComparison.OrdinalIgnoreCase))
                    {
                        _subscriptions.Add(_forms.Changes.ItemsAdded
                            .Subscribe(f => NotifyFormsListChanged(f.Id)));
                        _subscriptions.Add(_forms.Changes.ItemsDeleted
                            .Subscribe(NotifyFormsListChanged));
                    }
                }
            }

            yield return new KeyValuePair<string, IHasCalculationNode>(name, result);
        }
    }

    /// <summary>
    /// Marks the "VarSet" precedent changed for all cells; if nothing has requested that precedent
    /// yet, nothing happens.
    /// </summary>
    private void NotifyVarsetChanged()
    {
        SpecialFormsetPrecedent varsetPrecedent;
        var key = new PrecedentKey("VarSet", PrecedentType.Default);
        if(_namedPrecedents.TryGetValue(key, out varsetPrecedent))
        {
            varsetPrecedent.Node.SetChanged (true, MatrixPos.AnyCell);
        }
    }

    public IParsingHost ParsingHost
    {
        get { return _parsingHost; }
    }

    #endregion

    #region Methods
    /// <summary>
    /// Returns the tracker's handle for a formset-load event; callers wrap the load work in a using
    /// block so the event covers exactly that work.
    /// </summary>
    private IDisposable TrackLoad(string message, params object[] formatArgs)
    {
        var evt = new RuntimeEvent(
            RuntimeEventType.FormsetLoad,
            UniformId,
            message.FormatWith(formatArgs));
        return CalculationContext.EventTracker.TrackEvent(evt);
    }

    /// <summary>
    /// Adds a Form of the given class to this FormSet.
    /// </summary>
    /// <param name="instanceId">
    /// An optional instance id to use when adding forms.
    /// </param>
    public IForm AddForm(FormMasterId masterId, IFormData formData = null, Nullable<int> instanceId = null)
    {
        using (TrackLoad("Adding form: {0}", masterId))
        {
            if (masterId == null)
            {
                return null;
            }

            var calcForm = GetCalcFormWithUpdate(masterId, true);

            if (calcForm == null)
            {
                return null;
            }

            // An instance id of -1 is treated the same as passing none.
            if (instanceId.HasValue && instanceId.Value != -1 &&
                _data.Forms.Items.Any(f => f.Id.Name == calcForm.FormKeyName && f.Id.InstanceId == instanceId.Value))
            {
                throw new FormInstanceAlreadyInUseException(
                    "FormKey [{0}] and InstanceId [{1}] is already in use.".FormatWith(calcForm.FormKeyName, instanceId.Value));
            }

            var formKey = instanceId.HasValue && instanceId.Value != -1
                ? new FormKey(calcForm.FormKeyName, calcForm.FormKeyOriginalTableName, instanceId.Value)
                : GetAvailableFormKey(calcForm.FormKeyName, calcForm.FormKeyOriginalTableName);

            var formDataItem = _data.Forms.GetItem(formKey);

            formDataItem.MasterId = calcForm.Id;
            
            if (formData != null)
            {
                var formsetDataDuplicator = new FormsetDataDuplicator(ArrayCreator.Default);
                formsetDataDuplicator.DuplicateFormContents(formData, formDataItem);
            }

            var currentForm = ((IFormProvider)this).Forms.GetItem(formKey);
            _cachedStaticCalcForm = null;
            return currentForm;
        }
    }

    /// <summary>
    /// Tries at most twice. After the first failure it raises a global "CorruptForm" gen event with
    /// Arg1 false; a handler that sets Arg1 to true asks for one retry, otherwise the original
    /// exception is rethrown. A second failure always rethrows, and a resolver that returns null
    /// without throwing gives null.
    /// </summary>
    private IStaticCalcForm GetCalcFormWithUpdate(FormMasterId masterId, bool allowUpdate)
    {
        IStaticCalcForm result = null;

        for (var attemptCounter = 1; attemptCounter <= 2; attemptCounter++)
        {
            try
            {
                result = GetCalcForm(masterId, allowUpdate);
            }
            catch (Exception)
            {
                if (attemptCounter == 2)
                {
                    throw;
                }

                var genEvent = new GenEventData {
                    Name = "CorruptForm",
                    Arg2 = masterId.ToString(),
                    Arg1 = false,
                };
                Client.Formset.OnGlobalGenEvent(genEvent, this);

                if (!genEvent.Arg1.AsBool)
                {
                    throw;
                }

                continue;
            }
            break;
        }

        return result;
    }

    /// <summary>
    /// Reads through to the formset data, so it needs InitializeFormsetData to have run.
    /// </summary>
    public IItemProvider<MetadataKey, IMetadataValue> MetadataValues
    {
        get
        {
            return _data.MetadataValues;
        }
    }

    public IMetadata Metadata
    {
        get
        {
            return _metadata.Value;
        }
    }

    public IReferenceCreator ReferenceCreator
    {
        get { return _referenceCreator; }
    }

    public IReferenceValueResolver ReferenceResolver
    {
        get { return _calculationContext.ReferenceResolver; }
    }

    /// <summary>
    /// The string key inherited from the referenced-object base, not the FormsetId held in Id.
    /// </summary>
    public string Name
    {
        get
        {
            return base.Id;
        }
    }

    public FormsetId Id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    public IFormsetData Data 
    {
        get { return _data; }
    }

    /// <summary>
    /// Exposes the form map itself; members of this class go through this view for lookup, creation
    /// and deletion.
    /// </summary>
    IItemProvider<FormKey, IForm> IFormProvider.Forms
    {
        get { return _forms; }
    }

    /// <summary>
    /// Gets the collection of all forms in the formset.
    /// </summary>
    public IEnumerable<IForm> Forms
    {
        get { return ((IFormProvider)this).Forms.Items; }
    }

    public int FormCount
    {
        get { return ((IFormProvider)this).Forms.Count; }
    }

    public IForm GetForm(FormKey key)
    {
        return ((IFormProvider)this).Forms.GetItem(key);
    }

    public IForm GetForm(string name)
    {
        return GetForm(name, null);
    }

    /// <summary>
    /// Builds a key with instance 1; the public GetForm(string) also passes a null original table
    /// name.
    /// </summary>
    private IForm GetForm(string name, string originalTableName = null, int instanceId = 1)
    {
        return ((IFormProvider)this).Forms.GetItem(new FormKey(name, originalTableName, instanceId));
    }

    public IForm FindForm(Func<IForm, bool> predicate)
    {
        return Forms.FirstOrDefault(predicate);
    }

    public IForm CreateForm(string name)
    {
        return CreateForm(name, null);
    }

    /// <summary>
    /// Only instance 1 is checked: the first lookup does not create, and when nothing is found the
    /// second lookup creates the form.
    /// </summary>
    public IForm CreateForm(string name, string originalTableName)
    {
        FormKey key = new FormKey(name, originalTableName, 1);
        if (((IFormProvider)this).Forms.GetItem(key, false) != null)
        {
            throw new InvalidOperationException("Cannot create another form with the same name");
        }
        return ((IFormProvider)this).Forms.GetItem(key, true);
    }

    public IObservable<Client.FormsetId> FormsetClosing
    {
        get { return _formsetClosing; }
    }

	#endregion

    #region Attachments

    /// <summary>
    /// Built in InitializeFormsetData, so it is null until data has been set.
    /// </summary>
    IItemProvider<Variant, IAttachment> IAttachmentItemProvider.Attachments
    {
        get { return _formsetAttachmentItemProvider; } 
    }

    public IAttachment AddAttachment(string name)
    {
        // AttachmentAdded is raised after the lookup returns, for every call.
        var result = ((IAttachmentItemProvider)this).Attachments.GetItem(name);
        _attachmentAdded.OnNext(name);
        return result;
    }

    public IAttachment GetAttachment(string name)
    {
        return ((IAttachmentItemProvider) this).Attachments.GetItem(name, false);
    }

    public void RemoveAttachment(string name)
    {
        ((IAttachmentItemProvider) this).Attachments.Delete(name);
        // AttachmentRemoved is raised after the delete.
        _attachmentRemoved.OnNext(name);
    }


    public IEnumerable<IAttachment> Attachments
    {
        get { return ((IAttachmentItemProvider)this).Attachments.Items; }
    }

    public IObservable<string> AttachmentAdded
    {
        // AsObservable hides the subject so subscribers cannot push values into it.
        get { return _attachmentAdded.AsObservable(); }
    }

    public IObservable<string> AttachmentRemoved
    {
        get { return _attachmentRemoved.AsObservable(); }
    }
    #endregion

    public IActiveViewModelInfoProvider ActiveViewModelInfoProvider
    {
        get { return _calculationContext.ActiveViewModelInfoProvider; }
        // After swapping the provider, the "ViewModelInfoProvider" precedent, if it exists, is
        // marked changed for all cells so calculations that depend on it are re-evaluated.
        set 
        {
            _calculationContext.ActiveViewModelInfoProvider = value;

            SpecialFormsetPrecedent specialFormsetPrecedent;
            var key = new PrecedentKey("ViewModelInfoProvider", PrecedentType.Default);
            if (_namedPrecedents.TryGetValue(key, out specialFormsetPrecedent))
            {
                specialFormsetPrecedent.Node.SetChanged(true, MatrixPos.AnyCell);
            }
        }
    }

    /// <summary>
    /// Because it enumerates GetSpecialPrecedent, a named precedent that does not exist yet is
    /// created before it is marked; "*" marks every existing precedent of the type.
    /// </summary>
    public void SetSpecialPrecedentChanged(string name, PrecedentType type)
    {
        GetSpecialPrecedent(name, type).Select (p => p.Value.Node).ForEach (n =>
        {
            n.SetChanged (true, MatrixPos.AnyCell);
        });
    }

    /// <summary>
    /// Each call raises the nesting count by one; disposing the returned handle runs
    /// FinishBatchUpdate once. With two nested batches, disposing the inner one drops the count to
    /// 1 and UpdateInternal returns early; disposing the outer one drops it to 0 and runs a single
    /// recalculation, unless updateCondition returns false.
    /// </summary>
    public IDisposable BatchUpdate(Func<bool> updateCondition = null)
    {
        _batchUpdateNesting++;
        return Disposable.Create(() => FinishBatchUpdate(updateCondition));
    }

    private void FinishBatchUpdate(Func<bool> updateCondition)
    {
        _batchUpdateNesting--;
        // Throws when more handles are finished than were opened.
        if (_batchUpdateNesting < 0)
        {
            throw new CalcRuntimeException(string.Format("Invalid BatchUpdate Nesting level of {0}", _batchUpdateNesting));
        }

        if (updateCondition == null || updateCondition())
        {
            UpdateInternal(false, true);
        }
    }

    /// <summary>
    /// Calls the context directly: it ignores batch nesting and does not prepare new
    /// RecalculatedEventArgs.
    /// </summary>
    public void Recalculate(bool forceFullRecalc = false)
    {
        _calculationContext.Recalculate(forceFullRecalc);
    }

    public void Update (bool forceFullRecalc = false)
    {
        UpdateInternal(forceFullRecalc, false);
    }

    public bool MakeCalcsDormant
    {
        get;
        private set;
    }

    public DormantType ActivatedDormantType
    {
        get
        {
            return _activatedDormantTypes;
        }
    }
    
    /// <summary>
    /// No-op when dormancy is off; the activated types accumulate with a bitwise OR.
    /// </summary>
    public void ActivateTemporaryParticipants(DormantType dormantTypes)
    {
         if (!MakeCalcsDormant) { return; }

        _calculationContext.NodeList.ActivateTemporaryNodes(dormantTypes);
        _activatedDormantTypes |= dormantTypes;
    }

    public void DeactivateTemporaryParticipants ()
    {
        if (!MakeCalcsDormant) { return; }

        // The recorded types are cleared only when the node list reports that it deactivated
        // something.
        var deactivated = _calculationContext.NodeList.DeactivateTemporaryNodes();
        if (deactivated)
        {
            _activatedDormantTypes = DormantType.None;
        }
    }
    /// <summary>
    /// Skipped while a batch is open; otherwise prepares the args that OnFormsetRecalculated will
    /// publish, then recalculates and marks the first recalculation as done.
    /// </summary>
    private void UpdateInternal (bool forceFullRecalc, bool isBatchUpdate)
    {
        if (_batchUpdateNesting > 0)
            return;

        _recalcArgs = new RecalculatedEventArgs (this, forceFullRecalc, isBatchUpdate, _isFirstRecalc);
        Recalculate (forceFullRecalc);

        _isFirstRecalc = false;
    }

    public string Unparse(INavigableByUniformId context, IFormula formula)
    {
        return _calculationContext.Unparse (context, formula);
    }

    public IStandAloneFormula CreateStandAloneFormula(IUniformId context)
    {
        return new StandAloneFormula(_calculationContext, this, context);
    }

    public IObservable<INamedReference> ObserveNamedReferences(IEnumerable<IUniformId> toWatch)
    {
        return _namedReferenceWatcher.GetObservable(toWatch);
    }

    public ICellObservable<ICell> CreateCellObservable()
    {
        return new CellObservable(this);
    }

    public IObservable<IForm> FormPreLoaded
    {
        get { return _formPreLoadedSubject; }
    }

    public IObservable<IForm> FormLoaded
    {
        get { return _formLoadedSubject; }
    }

    public IObservable<FormKey> FormRemoved
    {
        get { return _formRemovedSubject; }
    }

    public IObservable<FormMasterId> FormLoadFailed
    {
        get { return _formLoadFailedSubject; }
    }

    public IObservable<TransplantEventArgs> FormTransplant
    {
        get { return _formTransplantSubject; }
    }

    public IObservable<RecalculatedEventArgs> Recalculated
    {
        get { return _recalcSubject; }
    }

    /// <summary>
    /// Ignored after Close. It publishes the pending args and then clears them, so each prepared
    /// set of args is sent only once.
    /// </summary>
    private void OnFormsetRecalculated(UnusedType unusedValue)
    {
        if (_closed) return;

        _recalcSubject.OnNext (_recalcArgs);
        _recalcArgs = null;
    }

    public IObservable<MessageBoxRequest> MessageBoxRequest
    {
        get { return _calculationContext.MessageBoxRequest; }
    }

    public IObservable<GenEventData> GenEvent
    {
        get { return _genEventSubject.AsObservable(); }
    }

    public IObservable<ApplicationDataRequest> EnvironmentVariableRequest
    {
        get { return _calculationContext.EnvironmentVariableRequest; }
    }

    public IObservable<LoadWbConfirmEventArgs> BeforeLoadWb
    {
        get { return _loadWbSubject; }
    }

    /// <summary>
    /// Subscribers may set Cancel while handling the event; the operation is confirmed unless one
    /// of them did, and with no subscribers the result depends only on the Cancel value passed in.
    /// </summary>
    public bool ConfirmLoadWbOperation(LoadWbConfirmEventArgs args)
    {
        _loadWbSubject.OnNext(args);
        return !args.Cancel;
    }

    /// <summary>
    /// Events with an error value in any of the three arguments are logged and dropped. Valid
    /// events go to local GenEvent subscribers first and then to the global handler. Exceptions
    /// thrown by either are logged and swallowed, so they never propagate back into the calculation
    /// context.
    /// </summary>
    private void GuardGenEvent(GenEventData data)
    {
        try
        {
            if (data.Arg1.IsError || data.Arg2.IsError || data.Arg3.IsError)
            {
                _calculationContext.EventTracker.RecordErrorEvent(
                    data.Context,
                    "When GenEvent '{0}' was raised, at least one argument had invalid values and was not bubbled up to the application:\n Arg1:{1}\n Arg2:{2}\n Arg3:{3}\n Origin:{4}",
                    data.Name,
                    data.Arg1,
                    data.Arg2,
                    data.Arg3,
                    data.Context);
                return;
            }

            _genEventSubject.OnNext(data);

            Client.Formset.OnGlobalGenEvent(data, this);
        }
        catch(Exception e)
        {
            _calculationContext.EventTracker.RecordErrorEvent(
                data.Context,
                "An unhandled exception was thrown when GenEvent '{0}' was raised from {1}:\n{2}",
                data.Name,
                data.Context,
                e);
        }
    }

    public bool Modified
    {
        get { return _data.Modified; }
    }

    public void ClearModified()
    {
        _data.ClearModified();
    }

    public void SetModified()
    {
        _data.SetModified();
    }
    #region IVariableSet Members

    /// <summary>
    /// The formset itself acts as its variable set.
    /// </summary>
    public IVariableSet VarSet
    {
        get { return this; }
    }

    public int Count
    {
        get { return _namedVariables.Count; }
    }

    public IEnumerable<string> Names
    {
        // Strips the 11-character prefix, so "FormsetVar.Total" is listed as "Total".
        get { return _namedVariables.Items.Select(nv => nv.Id.Remove(0, "FormsetVar.".Length)); }

    }

    public RuntimeValue GetVariable(string name)
    {
        // Goes through GetNamedVariable, so reading a missing name creates it with the Unset
        // value, and Count grows by one.
        return RuntimeValue.FromVariant(GetNamedVariable(name).Value);
    }

    public void SetVariable(string name, RuntimeValue value)
    {
        // Gets or creates the variable under the prefixed name, stores the value, then marks the
        // VarSet precedent changed.
        FormsetNamedVariable var = _namedVariables.GetItem(PrefixReturnVarName(name));
        var.Value = value.AsVariant;

        NotifyVarsetChanged ();
    }

    public bool HasVariable(string name)
    {
        // Checks without creating.
        return _namedVariables.HasItem(PrefixReturnVarName(name));
    }

    public void RemoveVariable(string name)
    {
        // Deletes the variable, then notifies VarSet dependents.
        _namedVariables.Delete(PrefixReturnVarName(name));

        NotifyVarsetChanged ();
    }

    #endregion

    public override IHasUniformId GetChild(IUniformIdSegment segment)
    {
        // The axis id is narrowed to UInt16 before it is mapped to a FormsetDomainAxes value; a
        // named-cell segment creates the variable if it is missing, and any other axis throws.
        switch ((FormsetDomainAxes)(UInt16)segment.Axis.AxisId)
        {
            case FormsetDomainAxes.Form:
                return _forms.GetChild(segment);

            case FormsetDomainAxes.NamedCell:
                var key = segment.Value.ToString();
                return GetNamedVariable(key);

            default:
                throw new ArgumentOutOfRangeException("segment", "Invalid Axis");
        }
    }

    /// <summary>
    /// Owned forms and variables report their own disposal here so the matching map can drop them.
    /// </summary>
    public void OnOwnedObjectDisposed(Form obj)
    {
        _forms.OnOwnedObjectDisposed(obj);
    }

    public void OnOwnedObjectDisposed(FormsetNamedVariable obj)
    {
        _namedVariables.OnOwnedObjectDisposed(obj);
    }

    #region IFormset Private Methods

    /// <summary>
    /// Marks the "FormList" precedent changed for all cells, if something has requested it.
    /// </summary>
    private void NotifyFormsListChanged(FormKey form)
    {
        SpecialFormsetPrecedent formsListPrecedent;

        var key = new PrecedentKey("FormList", PrecedentType.Default);

        if (_namedPrecedents.TryGetValue(key, out formsListPrecedent))
        {
            formsListPrecedent.Node.SetChanged(true, MatrixPos.AnyCell);
        }
    }

    /// <summary>
    /// Factory for the variable map: gets the data cell entry stored under the same name and a
    /// child reference of this formset for it.
    /// </summary>
    private FormsetNamedVariable CreateNamedFormsetVariable(string name)
    {
        var namedData = _data.Cells.GetItem(name);
        var nvReference = Reference.GetChildReference(name);
        return new FormsetNamedVariable(this, nvReference, namedData);
    }
    
    private static IEnumerable<IReference> GetReflectedArrayReferences(IValueArrayRef arrayRef)
    {
        return Enumerable.Empty<IReference>();
    }

    /// <summary>
    /// A name starting with "_" gets instance 1 unless some stored form's table name starts with
    /// "$". Otherwise it returns the lowest free instance among the matching forms. For instances
    /// 1, 2, 4 the pairs are (1,1), (2,2), (3,4), (4,-1); the walk stops at (3,4), so the result is
    /// 3. For 1, 2 the sentinel is reached and the result is 3. For an empty list it is 1. For 2, 3
    /// nothing passes, LastOrDefault gives 0, and that is mapped to 1.
    /// </summary>
    private FormKey GetAvailableFormKey(string formKeyName, string originalTableName)
    {
        if (formKeyName.StartsWith("_"))
        {
            if (!_data.Forms.Items.Any(f => f.Id.TableName.StartsWith("$")))
            {
                return new FormKey(formKeyName, originalTableName, 1);
            }
        }

        // Matches by form name when no original table name is given, and by original table name
        // otherwise.
        var formInstance = (string.IsNullOrWhiteSpace(originalTableName)
            ? _data.Forms.Items.Where(d => d.Id.Name == formKeyName)
            : _data.Forms.Items.Where(d => d.Id.OriginalTableName == originalTableName))
            .Select(g => g.Id.InstanceId)
            .OrderBy(i => i)
            .Concat(EnumerableEx.Return(-1))
            .WithIndex(1)
            .TakeWhile(p => p.Value == -1 || p.Key == p.Value)
            .Select(p => p.Value == -1 ? p.Key : p.Value + 1)
            .LastOrDefault();

        return new FormKey(formKeyName, originalTableName, formInstance == 0 ? 1 : formInstance);
    }

    /// <summary>
    /// Factory for the form map. If the child reference's name differs from the key, the owned
    /// reference is re-keyed before the Form is built. Every new form gets IsNextGen set to true.
    /// Forms with an instance above 1 that have a FormName cell get the table name's file name
    /// without its extension, so "Schedule2.frm" becomes "Schedule2".
    /// </summary>
    private Form ConstructForm(FormKey formKey)
    {
        var reference = Reference.GetChildReference(formKey);
        if (reference.Id.Name != formKey.Name)
        {
            Reference.ChangeOwnedReferenceId(reference, formKey);
        }

        var form = new Form(this, _calculationContext, reference);
        form.VarSet.SetVariable("IsNextGen", true);

        ICell cell = null;
        if (formKey.InstanceId > 1 && form.TryResolveToCell("FormName", out cell))
        {
            cell.Value = Variant.Create(Path.GetFileNameWithoutExtension(formKey.TableName));
        }

        _cachedStaticCalcForm = null;
        return form;
    }
    
    protected override  void OnReferenceChanged(FormsetRef priorReference)
    {

    }

    /// <summary>
    /// A cached form is reused only when the master id has a non-empty name and equals the cached
    /// form's id. Otherwise the resolver is asked, given the master ids of the current forms, and
    /// its result replaces the cache.
    /// </summary>
    public IStaticCalcForm GetCalcForm(FormMasterId masterId, bool allowUpdates)
    {
        if(!string.IsNullOrEmpty(masterId.Name) && _cachedStaticCalcForm != null && _cachedStaticCalcForm.Id.Equals(masterId))
        {
            return _cachedStaticCalcForm;
        }

        var currentMasterIds = Forms.Select(f => f.MasterId);
        _cachedStaticCalcForm = _staticCalcFormResolver.Resolve(masterId, currentMasterIds, allowUpdates);

        // Only during InitializeFormsetData with dev mode on, a failed lookup is retried with
        // version -1 as a possible transplant.
        if (_cachedStaticCalcForm == null && _loadingForms && DevModeMetadata.IsDevModeEnabled(PreferenceRepository.Current))
        {
            int? version = -1;
            var adhocMasterId = FormMasterId.Create(masterId.Year, masterId.Name, masterId.Period, version);
            var transplantForm = _staticCalcFormResolver.Resolve(adhocMasterId, currentMasterIds, true);
            if (transplantForm != null)
            {
                // A stored NormalAll or TransplantAll choice is reused without asking. Otherwise
                // FormTransplant is raised and the choice set by a subscriber is read back.
                var result = _transplantOptions;
                if (result != TransplantOptions.NormalAll && result != TransplantOptions.TransplantAll)
                {
                    var transplantArgs = new TransplantEventArgs(masterId, transplantForm.Id);
                    _formTransplantSubject.OnNext(transplantArgs);
                    result = transplantArgs.TransplantOption;
                }

                // Normal and TransplantAll use the transplant form; NormalAll and TransplantAll
                // are remembered for every later lookup on this formset.
                if (result == TransplantOptions.TransplantAll || result == TransplantOptions.Normal)
                {
                    _cachedStaticCalcForm = transplantForm;
                }

                if (result == TransplantOptions.NormalAll || result == TransplantOptions.TransplantAll)
                {
                    _transplantOptions = result;
                }
            }
        }

        return _cachedStaticCalcForm;
    }

    public void OnNamedReferenceChanged(INamedReference namedReference)
    {
        _namedReferenceWatcher.OnNext(namedReference);
    }

    /// <summary>
    /// Create-on-read: a variable that did not exist yet starts as the Unset value.
    /// </summary>
    private FormsetNamedVariable GetNamedVariable(string name)
    {
        bool created;
        var result = _namedVariables.GetOrCreateItem(
            PrefixReturnVarName(name),
            out created);

        if (created)
        {
            result.Value = RuntimeValue.Unset.Variant;
        }

        return result;
    }

    private static string PrefixReturnVarName(string name)
    {
        // The prefix check ignores case, so "formsetvar.x" is kept as is, while "x" becomes
        // "FormsetVar.x".
        return !name.StartsWith("FormsetVar.", StringComparison.OrdinalIgnoreCase)
            ? "FormsetVar." + name
            : name;
    }

    #endregion IFormset Private Methods

    #region IFormset Members

    public void ChangeKey(string name)
    {
        throw new NotImplementedException();
    }

    IFormset IActiveFormsetElement.Formset
    {
        get { return this; }
    }

    public IFormsetInspector GetInspector()
    {
        // Builds a new inspector on every call.
        return new ActiveFormsetInspector(this, _functionLibrary);
    }

    /// <summary>
    /// Repeat calls return straight away. Otherwise it completes Recalculated, emits the closing id
    /// and completes FormsetClosing, disposes the attachment subjects and subscriptions, and then
    /// disposes the formset. The closed flag is set last.
    /// </summary>
    public bool Close()
    {
        if (_closed) { return _closed; }
        
        _recalcSubject.OnCompleted();
        _formsetClosing.OnNext(Id);
        _formsetClosing.OnCompleted();
        _formsetClosing.Dispose();
        _attachmentAdded.Dispose();
        _attachmentRemoved.Dispose();
        _subscriptions.Dispose();
        Dispose();
        _recalcArgs = null;
        _closed = true;
        return _closed;
    }
    
    public IObservable<ICell> ObserveCellValue(FormKey key, IEnumerable<string> cellNames)
    {
        // Each cell name becomes a named-reference id on the given form; the watcher's
        // notifications are mapped to cells.
        var namedRefs = cellNames.Select(n => this.GetFormNamedReferenceId(key, n));
        return this.
            ObserveNamedReferences(namedRefs).
            Select(NamedReferenceToCell);
    }

    private ICell NamedReferenceToCell(INamedReference reference)
    {
        ICell result;
        // Yields null when the reference has no indirect target or the target does not resolve to
        // a cell.
        return reference.IndirectReference != null && this.TryResolveToCell(reference.IndirectReference, out result) 
            ? result 
            : null;
    }

    public ICell GetCell(string cellReference)
    {
        string localFormName, sheetName, range;
        MatrixReferenceParser.ParseRef(cellReference, out localFormName, out sheetName, out range);
        // Splits the reference into form name, sheet name and range, and resolves the form as
        // instance 1 with no original table name.
        return GetForm(localFormName).GetSheet(sheetName).Cell(range);
    }

    public void SetPassword(string oldPassword, string newPassword, bool isAdmin = false)
    {
        // Non-admin callers must pass Verify with the old password, which throws
        // InvalidCredentialException on a mismatch; the new salt and hash then replace the stored
        // ones in metadata.
        if (!isAdmin)
        { 
             Verify(oldPassword); 
        }
       
        var saltedHash = SaltedHash.Create(newPassword);
        Metadata.SetValue(StorageMetadata.PasswordSalt, saltedHash.Salt);
        Metadata.SetValue(StorageMetadata.PasswordHash, saltedHash.Hash);
    }
    /// <summary>
    /// Saved root workbook password salt.
    /// </summary>
    string Salt
    {
        get
        {
            // Empty when no salt is stored in metadata.
            return Metadata.HasValue(StorageMetadata.PasswordSalt) ? Metadata.GetMetadataValue(StorageMetadata.PasswordSalt).Value.AsString : string.Empty;
        }

    }

    /// <summary>
    /// Saved hash of root workbook password.
    /// </summary>
    string Hash
    {
        get
        {
            // Empty when no hash is stored in metadata.
            return Metadata.HasValue(StorageMetadata.PasswordHash) ? Metadata.GetMetadataValue(StorageMetadata.PasswordHash).Value.AsString : string.Empty;
        }
    }

    public void Verify(string password, bool isAdmin = false)
    {
        // Admin calls skip the check, and when neither a salt nor a hash is stored, any password
        // passes.
        if (isAdmin) { return; }

        var salt = Salt;
        var hash = Hash;
        if (string.IsNullOrEmpty(salt) && string.IsNullOrEmpty(hash))
        {
            return;
        }

        var saltedHash = SaltedHash.Create(salt, hash);
        if (!saltedHash.Verify(password))
        {
            throw new InvalidCredentialException();
        }
    }

    #endregion

    #region IDisposable Members

    protected override void Dispose(bool disposing)
    {
        // Disposes the subscriptions, both maps and all the event subjects, clears the metadata
        // values of the current data, and drops the data and special precedents; members that read
        // the data need a new InitializeFormsetData afterwards.
        if (disposing)
        {
            _subscriptions.Dispose();
            _forms.Dispose();
            _namedVariables.Dispose();
            _cachedStaticCalcForm = null;

            var metadataValues = _data == null ? null: _data.MetadataValues;

            if (metadataValues != null)
            {
                metadataValues.Clear();
            }

            _formLoadedSubject.Dispose();
            _formRemovedSubject.Dispose();

            _formLoadFailedSubject.Dispose();
            _formPreLoadedSubject.Dispose();
            _formTransplantSubject.Dispose();
            _genEventSubject.Dispose();

            _namedPrecedents.Clear();

            _data = null;
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Depth-first walk over precedent nodes; visited flags stop shared or cyclic nodes from being
    /// walked twice. It returns the highest score found: 2 when a matrix cell whose value string
    /// equals followValue is reached, 1 for other followed nodes. A node that scores 0 is not
    /// descended into, so with "5" to match, a cell valued "7" hides all of its precedents.
    /// </summary>
    private static int FollowPrecedents(string followValue, CalculationNode node, int level)
    {
        if (node.IsVisited) { return 0; }

        node.SetVisited();
        var shouldFollow = ShouldFollow(followValue, node.CalcElement);
        if(shouldFollow == 0) { return 0; }

        int followed = 0;

        foreach (var p in node.Precedents)
        {
            followed = Math.Max(followed, FollowPrecedents(followValue, p, level + 1)); 
        }

        return Math.Max(shouldFollow, followed);
    }

    private static int ShouldFollow(string followValue, ICalculationElement calcElement)
    {
        // Matrix cells score 2 on a value match and 0 otherwise, including when the reference has
        // no object; every other element type scores 1.
        if (calcElement is MatrixCellRef)
        {
            var matrixRef = calcElement as MatrixCellRef;
            if (matrixRef.HasObject && followValue == matrixRef.Object.Value.ToString())
            {
                return 2;
            }
        }
        else if (calcElement is FormNamedReferenceRef)
        {
            return 1;
        }
        else if (calcElement is RangeNode)
        {
            return 1;
        }
        else
        {
            return 1;
        }

        return 0;
    }

    #endregion IDisposable Members

    #region Views
    private readonly Subject<LoadWbConfirmEventArgs> _loadWbSubject;
    private bool _closed;
    #endregion

    private Lazy<IMetadata> _metadata;
    /// <summary>
    /// Starts as Normal, so FormTransplant is raised for each transplant until a subscriber picks
    /// NormalAll or TransplantAll.
    /// </summary>
    private TransplantOptions _transplantOptions = TransplantOptions.Normal;
}
}
