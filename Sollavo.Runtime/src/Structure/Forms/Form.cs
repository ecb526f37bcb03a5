/*
 * Represents one form within a formset at runtime, built from its stored form data and a
 * calculation master fetched from the owning formset. The constructor checks the stored master
 * year and merges master and stored metadata. It then fills three name-keyed, case-insensitive
 * maps (sheets, named references and form variables) with change notification off while each
 * loads, and finally sets up a scratch pad. Named references are built by a factory that reads the
 * _currentRef field, so every creation path sets that field just before asking the map and clears
 * it afterwards. Form variables are stored as cells whose ids carry a "FormVar." prefix, and
 * setting or removing one marks the VarSet precedent as changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Extensions;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.ScratchPad;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms
{
    /// <summary>
    /// Owned by a Formset and itself the owner of sheets, named references and named variables;
    /// Dispose releases all three maps together with the scratch pad.
    /// </summary>
    public class Form : OwnedReferencedObject<FormRef, Form, FormKey, Formset>,
        IForm,
        IHasMetadata,
        IObjectOwner<Sheet>,
        IObjectOwner<FormNamedReference>,
        IObjectOwner<FormNamedVariable>,
        IHasVariableSet,
        IVariableSet
    {
        /// <summary>
        /// Set to null on dispose, so members that read it (Data, Modified, variable creation)
        /// expect a form that has not been disposed.
        /// </summary>
        private IFormData _data;
        private readonly ICalculationContext _calculationContext;
        private readonly ReferencedObjectMap<SheetRef, Sheet, string, Form, FormRef> _sheets;
        private readonly ReferencedObjectMap<FormNamedReferenceRef, FormNamedReference, string, Form, FormRef> _namedReferences;
        private readonly ReferencedObjectMap<FormNamedVariableRef, FormNamedVariable, string, Form, FormRef> _namedVariables;
        /// <summary>
        /// Created only on the first request for the "VarSet" special precedent; while it is still
        /// null, NotifyVarsetChanged does nothing.
        /// </summary>
        private SpecialFormsetPrecedent _varSetPrecedent;
        /// <summary>
        /// Hand-off slot for CreateNamedRef: holds the reference the next named reference is built
        /// with, and is null outside a creation call.
        /// </summary>
        private IReference _currentRef;
        /// <summary>
        /// Built once, on the first read of Metadata, as an adapter over MetadataValues.
        /// </summary>
        private Lazy<IMetadata> _medata;
        /// <summary>
        /// Disposable returned by the scratch pad factory and released in Dispose.
        /// </summary>
        private IDisposable _scratchpadCleanup;

        /// <summary>
        /// Creates a new instance of <see cref="Form"/>.
        /// </summary>
        public Form(Formset owner, ICalculationContext calculationContext, FormRef reference)
            : base(owner, reference)
        {
            _calculationContext = calculationContext;

            // Grab the form data and perform a few checks on it.
            _data = owner.Data.Forms.GetItem(Id, true);

            var ownerMetadata = owner.MetadataValues;
            // When the formset is being rolled over from a prior return, the whole year check
            // below is skipped and the master is later fetched without checking for an updated
            // view.
            var loadingFromLastYear = ownerMetadata.HasItem(FormsetMetadata.RolloverPriorReturn) &&
                                      ownerMetadata.GetItem(FormsetMetadata.RolloverPriorReturn).Value.AsBool;
            if (!loadingFromLastYear)
            {
                // In dev mode, a master stored with the one earlier year the code accepts is
                // flagged on the formset as loaded from last year and moved forward to the current
                // year in place. Any other year is left alone.
                if (DevModeMetadata.IsDevModeEnabled(PreferenceRepository.Current))
                {
                    if (_data.MasterId.Year == 2022)
                    {
                        owner.MetadataValues.GetItem(FormsetMetadata.LoadedFromLastYearReturn, true).Value = true;
                        _data.MasterId.Year = 2023;
                    }
                }
                else if (RuntimeDevModePreferences.DoPerformMasterFormYearCheck)
                {
                    // Outside dev mode this check runs only when the preference enables it, and
                    // any master year other than the current one aborts loading with
                    // FileLoadException.
                    if (_data.MasterId.Year != 2023)
                    {
                        throw new FileLoadException($"Year stored in file ({_data.MasterId.Year}) does not match current storage configuration year ({2023}).");
                    }
                }
            }

            // Set up the metadata.
            var hasCalcFormSetComplete = ownerMetadata.HasItem(FormsetMetadata.Complete) && ownerMetadata.GetItem(FormsetMetadata.Complete).Value.AsBool;
            var hasFormDataComplete = _data.MetadataValues.HasItem(FormsetMetadata.Complete) && _data.MetadataValues.GetItem(FormsetMetadata.Complete).Value.AsBool;
            // Example: formset not complete, form data not complete, no rollover and updates not
            // blocked gives true, so GetCalcForm is asked to check for an updated view. Any one of
            // those conditions failing turns the check off.
            var doCheckForUpdatedView = !hasCalcFormSetComplete && !hasFormDataComplete && !loadingFromLastYear && !RuntimeDevModePreferences.BlockFormUpdates;
            var calcFormMaster = owner.GetCalcForm(_data.MasterId, doCheckForUpdatedView);
            // MasterId is taken from the master that GetCalcForm returned, not copied from _data.
            MasterId = calcFormMaster.Id;
            // Seeded with the master's metadata values; Add throws if the master yields the same
            // key twice.
            var combinedDictionary = new Dictionary<MetadataKey, IMetadataValue>();
            foreach (var evr in calcFormMaster.MetadataValues.Items)
            {
                combinedDictionary.Add(evr.Key, evr);
            }

            // Keys missing from the seeded dictionary get a fresh MetadataValue from the factory.
            var evaluationMetadataProvider = ItemProvider.Create<MetadataKey, IMetadataValue>(key => new MetadataValue(key), dictionary: combinedDictionary);
            // Stored form metadata is passed first and the master-based provider second.
            MetadataValues = MergedItemProvider.Create( _data.MetadataValues , evaluationMetadataProvider);
            _medata = new Lazy<IMetadata>(() => new MetadataAdapter(MetadataValues));

            // ToArray takes a snapshot of the names before the master is cleared at the end of the
            // constructor.
            PresentationNames = calcFormMaster.PresentationNames.Names.ToArray();
            // Sheet factory: gets, creating if needed, the child reference for the sheet name and
            // builds the Sheet with the shared calculation context.
            _sheets = new ReferencedObjectMap<SheetRef, Sheet, string, Form, FormRef>(
                StringComparer.OrdinalIgnoreCase,
                sheetName =>
                {
                    var sheetRef = ((IObjectReferenceOwner<FormRef, SheetRef, string>)Reference).GetChildReference(sheetName, true);
                    return new Sheet(this, _calculationContext, sheetRef);
                });

            _namedReferences = new ReferencedObjectMap<FormNamedReferenceRef, FormNamedReference, string, Form, FormRef>(
                StringComparer.OrdinalIgnoreCase,
                CreateNamedRef);

            _namedVariables = new ReferencedObjectMap<FormNamedVariableRef, FormNamedVariable, string, Form, FormRef>(
                StringComparer.OrdinalIgnoreCase,
                CreateNamedVariable);

            // Listeners are told before any sheet, named reference or variable has been created.
            owner.FirePreFormLoaded(this);

            // Each map has notification switched off while it is bulk loaded and switched back on
            // right after.
            _sheets.EnableChangeNotification = false;

            var sheetList = new List<Tuple<Sheet, IStaticCalcSheet>>();
            // Two passes: every sheet of the master is created first, and only then are cells
            // initialized from the matching static sheet. By the time any sheet's cells are
            // initialized, all of its sibling sheets already exist in _sheets.
            foreach (var sfrmSheet in calcFormMaster.Sheets.Items)
            {
                var sheet = _sheets.GetItem(sfrmSheet.Id, true);
                sheetList.Add(Tuple.Create(sheet, sfrmSheet));
            }
            foreach (var sheetPair in sheetList)
            {
                sheetPair.Item1.InitializeCells(sheetPair.Item2);
            }
            sheetList.Clear();

            _sheets.EnableChangeNotification = true;

            _namedReferences.EnableChangeNotification = false;

            // Each master named reference is created with _currentRef set first, because
            // CreateNamedRef reads it; the field is reset to null after the loop.
            foreach (var calcNamedReference in calcFormMaster.NamedReferences.Items)
            {
                _currentRef = calcNamedReference.Reference;
                _namedReferences.GetItem(calcNamedReference.Id, true);
            }
            _currentRef = null;

            _namedReferences.EnableChangeNotification = true;

            _namedVariables.EnableChangeNotification = false;

            // Variables are restored only from stored cells whose id starts with "FormVar."; other
            // cells are skipped here.
            foreach (var namedCell in _data.Cells.Items
                                                               .Where(ncd => ncd.Id.StartsWith("FormVar.")))
            {
                _namedVariables.GetItem(namedCell.Id, true);
            }

            _namedVariables.EnableChangeNotification = true;
            // Dev mode gets a working scratch pad, otherwise a null one; both factories hand back
            // the pad through out and a disposable that is kept for Dispose.
            _scratchpadCleanup = DevModeMetadata.IsDevModeEnabled(PreferenceRepository.Current) ?
                DevmodeScratchPad.Create(this, out var tempScratchpad) :
                NullScratchPad.Create(out tempScratchpad);

            ScratchPad = tempScratchpad;
            ScratchPad.Init();

            (calcFormMaster as IClearable)?.Clear();
        }


        public IScratchPad ScratchPad { get; private set; }

        #region API support methods
        /// <summary>
        /// Builds a cell reference from this form to the given cell, passing true for both flag
        /// arguments, then registers it under the name.
        /// </summary>
        public IFormNamedReference CreateNamedMatrixCellReference(string name, IUniformId cell)
        {
            var refval = ReferenceCreator.CreateMatrixCellReference(UniformId, cell, true, true);
            return CreateNamedReference(name, refval);
        }

        /// <summary>
        /// Same pattern for a range on a sheet, with all four flag arguments false.
        /// </summary>
        public IFormNamedReference CreateNamedRangeReference(string name, IUniformId sheet, MatrixRange range)
        {
            var refval = ReferenceCreator.CreateRangeReference(UniformId, sheet, range, false, false, false, false);
            return CreateNamedReference(name, refval);
        }

        public IFormNamedReference CreateNamedIndirectReference(string name, IUniformId uniformId)
        {
            var refval = ReferenceCreator.CreateIndirectReference(this.UniformId, uniformId);
            return CreateNamedReference(name, refval);
        }

        public IFormNamedReference CreateNamedSimpleReference(string name, IUniformId uniformId)
        {
            var refval = ReferenceCreator.CreateSimpleReference(UniformId, uniformId);
            return CreateNamedReference(name, refval);
        }

        /// <summary>
        /// Common end point of the Create* helpers: stores the reference in _currentRef for the
        /// map's factory, fetches or creates the entry, and clears the field again before
        /// returning.
        /// </summary>
        public IFormNamedReference CreateNamedReference(string name, IReference reference)
        {
            _currentRef = reference;
            var result = _namedReferences.GetItem(name, true);
            _currentRef = null;
            return result;
        }

        /// <summary>
        /// Factory for _namedReferences; combines the child reference for the name, the calculation
        /// node list and whatever _currentRef holds at that moment.
        /// </summary>
        private FormNamedReference CreateNamedRef(string name)
        {
            var refval = ((IObjectReferenceOwner<FormRef, FormNamedReferenceRef, string>)Reference).GetChildReference(name, true);
            return new FormNamedReference(this, refval, _calculationContext.NodeList, _currentRef);
        }

        public IFormNamedReference GetNamedReference(string name)
        {
            return _namedReferences.GetItem(name);
        }

        /// <summary>
        /// Parses the name as a reference on this form; a parse failure becomes a failed Result
        /// rather than an exception.
        /// </summary>
        private Result<IReference> GetNamedReferenceAsIReference(string name)
        {
            if (this.ParseReference(name, false, out var reference))
            {
                return Result.Success(reference);
            }

            return Result.Failure<IReference>("");
        }

        /// <summary>
        /// After disposal MetadataValues is an empty provider and _data is null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _sheets.Dispose();
                _namedReferences.Dispose();
                _namedVariables.Dispose();
                _scratchpadCleanup.Dispose();
                _data = null;
                MetadataValues = EmptyItemProvider<MetadataKey, IMetadataValue>.Default;
            }

            base.Dispose(disposing);
        }

        public void OnOwnedObjectDisposed(FormNamedVariable obj)
        {
            _namedVariables.OnOwnedObjectDisposed(obj);
        }

        /// <summary>
        /// Routes a uniform id segment to the map for its axis (sheets, global names or named
        /// cells); any other axis goes to the base class.
        /// </summary>
        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            switch ((FormsetDomainAxes)segment.Axis.AxisId)
            {
                case FormsetDomainAxes.Sheet:
                    return _sheets.GetChild(segment);
                case FormsetDomainAxes.GlobalName:
                    return _namedReferences.GetChild(segment);
                case FormsetDomainAxes.NamedCell:
                    return _namedVariables.GetChild(segment);
                default:
                    return base.GetChild(segment);
            }
        }

        public IEnumerable<string> PresentationNames
        {
            get;
            private set;
        }

        private ICalculationContext CalculationContext => _calculationContext;

        /// <summary>
        /// Factory for _namedVariables: each variable is backed by the stored cell of the same
        /// name, which is created in _data if missing.
        /// </summary>
        private FormNamedVariable CreateNamedVariable(string name)
        {
            var namedCell = _data.Cells.GetItem(name, true);
            var refval = ((IObjectReferenceOwner<FormRef, FormNamedVariableRef, string>)Reference).GetChildReference(name, true);
            return new FormNamedVariable(this, refval, namedCell);
        }

        /// <summary>
        /// Empty override: nothing here reacts to the form's reference changing.
        /// </summary>
        protected override void OnReferenceChanged(FormRef priorReference)
        {
        }
        #endregion

        #region IForm Members

        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues
        {
            get;
            private set;
        }

        public IFormset Parent => this.Owner;

        public IFormData Data => _data;

        #endregion

        #region ISheetProvider Members

        IItemProvider<string, ISheet> ISheetProvider.Sheets => _sheets;

        /// <summary>
        /// Enumerates through the explicit ISheetProvider view of _sheets.
        /// </summary>
        public IEnumerable<ISheet> Sheets => ((ISheetProvider) this).Sheets.Items;

        /// <summary>
        /// Gets the <see cref="ISheet"/> with a given name.
        /// </summary>
        /// <param name="name">The name of the sheet to retrieve.</param>
        /// <returns>The <see cref="ISheet"/> with the given name.</returns>
        public ISheet GetSheet(string name)
        {
            return ((ISheetProvider)this).Sheets.GetItem(name);
        }

        /// <summary>
        /// Creates a new sheet with the given name.
        /// </summary>
        /// <param name="name">The name of the new sheet.</param>
        /// <returns>The newly created sheet.</returns>
        public ISheet CreateSheet(string name)
        {
            bool createdNew;
            // The created-or-not flag is discarded; callers only receive the sheet.
            return ((ISheetProvider) this).Sheets.GetOrCreateItem(name, out createdNew);
        }

        /// <summary>
        /// Searches for a sheet that satisfies a given predicate.
        /// </summary>
        /// <param name="predicate">A function to test each sheet for a condition.</param>
        /// <returns>The first sheet that matched the given predicate.</returns>
        public ISheet FindSheet(Func<ISheet, bool> predicate)
        {
            // Returns null when no sheet matches.
            return Sheets.FirstOrDefault(predicate);
        }

        #endregion

        /// <summary>
        /// Gets all named references for the form.
        /// </summary>
        public IEnumerable<IFormNamedReference> NamedReferences
        {
            get
            {
                return _namedReferences.Items;
            }
        }

        /// <summary>
        /// An obserable source that notifies whenever a sheet is created.
        /// </summary>
        public IObservable<ISheet> SheetCreated => _sheets.Changes.ItemsAdded;

        /// <summary>
        /// An obserable source that notifies whenever a sheet is deleted.
        /// </summary>
        public IObservable<string> SheetDeleted => _sheets.Changes.ItemsDeleted;

        public void InvokeMacro(string macroName)
        {
            // The macro name must parse as a reference on this form. The macro is then queued, and
            // a recalculation runs immediately with false passed.
            if (this.ParseReference(macroName, false, out var macroReference) == false)
            {
                throw new ArgumentException("Invalid Macro");
            }

            CalculationContext.QueueMacroForEvaluation(macroReference);
            CalculationContext.Recalculate(false);
        }

        public void ApplyFormData(IFormData formData)
        {
            // Form contents are copied into this form's own data. Then each cell named in the
            // source's UserLinkCellNames metadata that resolves to a MatrixCell is told the data
            // was applied; names that do not resolve to a MatrixCell are skipped.
            var duplicator = new FormsetDataDuplicator(ArrayCreator.Default);
            duplicator.DuplicateFormContents(formData, _data);

            var metadataValue = formData.MetadataValues.GetItem(StandardRuntimeMetadata.UserLinkCellNames);
            if (metadataValue != null)
            {
                foreach (var item in metadataValue.Value.AsValueList)
                {
                    if (GetCellByName(item.AsString) is MatrixCell cell)
                    {
                        cell.DataApplied();
                    }
                }
            }
        }

        public FormMasterId MasterId
        {
            get;
            private set;
        }

        public IHasCalculationNode GetSpecialPrecedent(string name)
        {
            // Only "VarSet", in any case, is special; its precedent is created on the first
            // request and reused afterwards, and any other name gives null.
            if (name.Equals("VarSet", StringComparison.OrdinalIgnoreCase))
            {
                return _varSetPrecedent ?? (_varSetPrecedent = new SpecialFormsetPrecedent(this.Owner));
            }

            return null;
        }

        private void NotifyVarsetChanged()
        {
            // I'm not going to worry about locking.  We obtain race conditions
            // in handling variables, but we should be OK for now.
            if (_varSetPrecedent == null)
            {
                return;
            }

            // Marks the precedent's node as changed for any cell position.
            _varSetPrecedent.Node.SetChanged(true, MatrixPos.AnyCell);
        }

        public void OnOwnedObjectDisposed(Sheet obj)
        {
            _sheets.OnOwnedObjectDisposed(obj);
        }

        public void OnOwnedObjectDisposed(FormNamedReference obj)
        {
            _namedReferences.OnOwnedObjectDisposed(obj);
        }

        public IFormset Formset => Parent.Formset;

        #region IHasVariableSet Members

        /// <summary>
        /// The form serves as its own variable set.
        /// </summary>
        public IVariableSet VarSet => this;

        /// <summary>
        /// Count enumerates Names in full on every call.
        /// </summary>
        public int Count => Names.Count();

        /// <summary>
        /// Strips the prefix, so a variable stored as "FormVar.Total" is listed as "Total".
        /// </summary>
        public IEnumerable<string> Names => _namedVariables.Items
                                                                 .Where(nv => nv.Name.StartsWith("FormVar."))
                                                                 .Select(nv => nv.Id.Remove(0, "FormVar.".Length));

        public RuntimeValue GetVariable(string name)
        {
            // Looks up without creating; a missing variable returns RuntimeValue.Unset instead of
            // failing.
            var namedVar = _namedVariables.GetItem(PrefixFormVarName(name), false);

            if (namedVar == null)
            {
                return RuntimeValue.Unset;
            }

            return RuntimeValue.FromVariant(namedVar.Value);
        }

        public void SetVariable(string name, RuntimeValue value)
        {
            // Creates the variable if absent, stores the value as a variant, then marks VarSet as
            // changed.
            _namedVariables.GetItem(PrefixFormVarName(name), true).Value = value.AsVariant;
            NotifyVarsetChanged();
        }

        public bool HasVariable(string name)
        {
            return _namedVariables.HasItem(PrefixFormVarName(name));
        }

        public void RemoveVariable(string name)
        {
            // Deletes, then marks VarSet as changed, in the same order as SetVariable.
            _namedVariables.Delete(PrefixFormVarName(name));
            NotifyVarsetChanged();
        }

        #endregion

        /// <summary>
        /// Gets the set of available references creation / mapping methods.
        /// </summary>
        public IReferenceCreator ReferenceCreator => this.Formset.ReferenceCreator;

        #region Implementation support methods

        private static string PrefixFormVarName(string name)
        {
            // The prefix test ignores case: "Total" becomes "FormVar.Total", while "formvar.Total"
            // is kept as it is. Callers may therefore pass names with or without the prefix.
            if (!name.StartsWith("FormVar.", StringComparison.OrdinalIgnoreCase))
            {
                return "FormVar." + name;
            }

            return name;
        }

        #endregion

        #region IVariableSet

        public string TableName => Id.TableName;

        public string MasterName => MasterId.Name;

        #endregion

        #region IHasModifiedFlag Members

        /// <summary>
        /// The modified state lives on the form data, not on the Form itself.
        /// </summary>
        public bool Modified => _data.Modified;

        public void ClearModified()
        {
            _data.ClearModified();
        }

        public void SetModified()
        {
            _data.SetModified();
        }

        #endregion

        #region IModel

        public FormKey FormKey => this.Id;

        #endregion

        #region IHasMetadata

        public IMetadata Metadata => _medata.Value;

        #endregion

        #region Scripting

        public ITable GetTable(string name)
        {
            // A name that does not parse as a reference yields null before any resolution is
            // tried.
            var refResult = GetNamedReferenceAsIReference(name);

            if (refResult.IsSuccess == false)
            {
                return null;
            }

            return ResolveReferenceToTable(refResult.Value, name);
        }

        /// <summary>
        /// Indirect references are followed recursively to their target reference. A range becomes
        /// a table over its sheet's cells with no header row. Any other reference resolves to one
        /// cell whose value is returned as a table unless it is empty or StickyEmpty; every
        /// unresolvable case returns null.
        /// </summary>
        private ITable ResolveReferenceToTable(IReference reference, string name)
        {
            if (reference == null)
            {
                return null;
            }

            switch (reference.ReferenceType)
            {
                case ReferenceType.Indirect:
                    if (this.ResolveId(reference.ReferenceUniformId) is IHasIndirectReference indirect)
                    {
                        return ResolveReferenceToTable(indirect.IndirectReference, name);
                    }

                    break;

                case ReferenceType.MatrixRange:
                    if (!(reference is IMatrixRangeReference range))
                    {
                        return null;
                    }

                    if (!this.TryResolveSheet(range, out var sheet))
                    {
                        return null;
                    }

                    return new TableAdapter(new RangeReferenceCellDataArray(sheet, range.Range, name, firstRowHasNames: false));

                default:
                    if (this.TryResolveToCell(reference, out var cell))
                    {
                        var value = cell.Value;

                        if (value.Equals(RuntimeValue.StickyEmpty) || value.IsEmpty)
                        {
                            return null;
                        }

                        return value.AsTable;
                    }

                    break;
            }

            return null;
        }

        public ICell GetCellByName(string name)
        {
            // Returns null when the name does not parse, parses to null, or does not resolve to a
            // cell.
            var nameResult = GetNamedReferenceAsIReference(name);
            if (!nameResult.IsSuccess)
            {
                return null;
            }
            var cellName = nameResult.Value;

            if (cellName == null)
            {
                return null;
            }

            if (this.TryResolveToCell(cellName, out var cell))
            {
                return cell;
            }
            else
            {
                return null;
            }
        }

        public IEnumerable<string> GetCellNames()
        {
            // Lists stored cell ids except the FormVar-prefixed ones that back variables.
            return this.Data.Cells.Items.Select(r => r.Id).Where(id => !id.StartsWith("FormVar."));
        }

        public void DefineName(string name, IUniformId referencedCell)
        {
            if (referencedCell.Segment.Axis.AxisId != (ushort)FormsetDomainAxes.NamedCell)
            {
                throw new NotImplementedException();
            }

            // The cell id is passed on unchanged to CreateNamedMatrixCellReference.
            this.CreateNamedMatrixCellReference(name, referencedCell);
        }

        public void DefineName(string name, string sheetName, MatrixRange range)
        {
            // The sheet is looked up without creating it, so an unknown sheet name throws
            // InvalidOperationException before any name is defined.
            var sheet = ((ISheetProvider)this).Sheets.GetItem(sheetName, false);
            if (sheet == null)
            {
                throw new InvalidOperationException("Creating a defined name for a range on a non-existent sheet is not allowed.");
            }

            this.CreateNamedRangeReference(name, sheet.UniformId, range);
        }

        public void DefineName(string name, string referencedCell)
        {
            // Delegates to SetNamedReference with the referenced cell given as text.
            this.SetNamedReference(name, referencedCell);
        }
        #endregion
    }
}
