/*
 * Keeps the sheet views of one form, decides which of them may be shown, and hands view creation
 * to subclasses. The constructor wraps each sheet presentation in a view info with a new Guid. It
 * also picks a watermark provider from the form's master id and metadata. CreateView and
 * GetViewLocations look sheets up by those Guids, so a caller must use ids taken from this
 * instance's AllViews. Subclasses add watermark providers and drop tables through protected
 * helpers. They also raise the add and remove notifications for available views. Dispose clears
 * both and drops the form and view references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;

namespace Sollavo.Runtime.UI.ViewModel
{
    public abstract class FormViewManagerBase<TOwner> : IFormViewManager<TOwner>
    {
        /// <summary>
        /// Built once in the constructor and listed at once, so each sheet keeps one Guid while
        /// this instance lives.
        /// </summary>
        private IEnumerable<ISheetViewInfo> _allViews;
        /// <summary>
        /// A deferred query over _allViews. Each enumeration makes new AvailableSheetView objects
        /// and calls FindContextBySheetName again.
        /// </summary>
        private IEnumerable<IAvailableSheetView> _availableViews;
        private readonly ISubject<IAvailableSheetView> _availableViewAdded = new Subject<IAvailableSheetView>();
        private readonly ISubject<IAvailableSheetView> _availableViewRemoved = new Subject<IAvailableSheetView>();
        private IForm _form;
        private IFormPresentation _formPresentation;
        private readonly FormKey _id;
        private readonly DropTableProvider _dropTables = new DropTableProvider();
        private readonly BaseCompositWatermarkProvider _watermarks;
        private bool _disposed;

        /// <summary>
        /// GetSheetViewInfoFlags runs here for every sheet, before the derived constructor's body.
        /// Overrides must not depend on state that the subclass constructor sets.
        /// </summary>
        protected FormViewManagerBase(IForm form, FormKey id, IFormPresentation formPresentation)
        {
            this._form = form;
            _id = id;
            _formPresentation = formPresentation;
            _allViews = _formPresentation.Sheets.Items.Select(CreateViewInfo).ToList();
            _availableViews = _allViews.Select(v => new AvailableSheetView(v, this.FindContextBySheetName(v.DisplayName)));
            _watermarks = GetWatermarkProvider(_form);
        }

        private BaseCompositWatermarkProvider GetWatermarkProvider(IForm form)
        {
            // Masters below this year get the plain composite provider, with no approval or
            // metadata watermark.
            if (_form.MasterId.Year < 2016)
            {
                return new CompositWatermarkProvider();
            }

            var isMasterPastApproval = false;
            var waterMark = "";

            // If the form carries no metadata, the result is a filtered provider that is not past
            // approval and has an empty watermark.
            var metadata = (form as IHasMetadata)?.Metadata;
            if (metadata != null)
            {
                if (metadata.HasValue(FormMasterMetadata.ApprovalVersion))
                {
                    var approvalVersionString = metadata.GetValue(FormMasterMetadata.ApprovalVersion).ToString();
                    var approvalMajorVersion = 0;
                    // A value that does not parse counts as 0, which never passes the check below.
                    // With approval "3", a master version of 4 is past approval, a version of 2 is
                    // not, and "abc" is not.
                    if (!int.TryParse(approvalVersionString, out approvalMajorVersion))
                    {
                        approvalMajorVersion = 0;
                    }

                    if (approvalMajorVersion > 0 && approvalMajorVersion <= this._form.MasterId.Version)
                    {
                        isMasterPastApproval = true;
                    }
                }

                if (metadata.HasValue(FormMasterMetadata.Watermark))
                {
                    waterMark = metadata.GetValue(FormMasterMetadata.Watermark).ToString();
                }
            }

            return new FilteredWatermarkProvider(isMasterPastApproval, waterMark);
        }

        public IForm Form
        {
            get { return _form; }
        }

        public IDropTableProvider DropTableProvider
        {
            get { return _dropTables; }
        }

        public IObservable<IAvailableSheetView> AvailableViewAdded
        {
            get { return _availableViewAdded; }
        }

        public IObservable<IAvailableSheetView> AvailableViewRemoved
        {
            get { return _availableViewRemoved; }
        }

        public IWatermarkProvider WatermarkProvider
        {
            get { return _watermarks; }
        }

        public virtual IMetadata FormPresentationMetadata
        {
            get
            {
                // Falls back to the shared empty metadata, so callers never get null.
                return _formPresentation.Metadata ?? NullMetadata.Singleton;
            }
        }

        /// <summary>
        /// When true, views flagged Hidden still count as visible, both in CheckViewVisibility and
        /// in CreateView.
        /// </summary>
        public bool CreateViewIncludesHiddenSheets { get; set; }

        public bool CheckViewVisibility(Guid sheetViewId)
        {
            var sheetInfo = GetSheetInfo(sheetViewId);
            // Recomputes the flags and writes them back into the stored view info, so a later
            // CreateView for this id sees the refreshed Hidden flag.
            sheetInfo.Flags = GetSheetViewInfoFlags(sheetInfo.SheetPresentation);
            return CheckViewVisibility(sheetInfo);
        }

        private ISheetViewInfo GetSheetInfo(Guid sheetViewId)
        {
            var info = _allViews.FirstOrDefault(si => si.Id == sheetViewId);
            if (info == null)
            {
                // An unknown Guid, such as one from another manager instance, ends here.
                throw new KeyNotFoundException();
            }
            return info;
        }

        protected abstract SheetViewInfoFlags GetSheetViewInfoFlags(ISheetPresentation sheetPresentation);

        private bool CheckViewVisibility(ISheetViewInfo info)
        {
            return CreateViewIncludesHiddenSheets || !info.HasFlag(SheetViewInfoFlags.Hidden);
        }

        public virtual ISimpleSheetViewModel CreateView(TOwner owner, Guid sheetViewId, INavigableByUniformId viewContext)
        {
            var info = GetSheetInfo(sheetViewId);

            // Uses the flags already stored on the view info. Hidden views give null rather than
            // an exception.
            if (!CheckViewVisibility(info))
            {
                return null;
            }

            return BuildView(owner, info, viewContext, info.SheetPresentation);
        }

        /// <summary>
        /// The presentation cells of the view whose bound cell, resolved in the view context, is
        /// the element.
        /// </summary>
        public IEnumerable<IUniformId> GetViewLocations(Guid sheetViewId, INavigableByUniformId viewContext, IUniformId element)
        {
            var presentation = GetSheetInfo(sheetViewId).SheetPresentation;
            // Covers the positioned cells and the spreadsheet cells. A cell is yielded once for
            // each matching entry in either list.
            var cells = presentation.PositionedCells.Cast<ICellPresentation>().Concat(presentation.SpreadsheetCells.Items);
            foreach (var cell in cells)
            {
                if (cell.BoundCellId == null)
                    continue;
                // Each bound id is resolved in the given context. Unbound cells and ids that
                // resolve to nothing are skipped, and the rest are matched against the element.
                var resolved = viewContext.ResolveId(cell.BoundCellId);
                if (resolved != null && resolved.UniformId.Matches(element))
                    yield return cell.UniformId;
            }
        }

        protected abstract ISimpleSheetViewModel BuildView(TOwner owner, ISheetViewInfo viewInfo,
            INavigableByUniformId viewContext, ISheetPresentation presentation);

        protected abstract IUniformId FindContextBySheetName(string displayName);

        protected void AddWatermarkProvider(IWatermarkProvider provider)
        {
            _watermarks.AddProvider(provider);
        }


        protected void AddDropTable(DropTable dropTable)
        {
            _dropTables.AddDropTable(dropTable);
        }

        public void OnAvailableViewAdded(IAvailableSheetView view)
        {
            // Pushes the view to the current subscribers only. Nothing is replayed to later
            // subscribers.
            this._availableViewAdded.OnNext(view);
        }

        public void OnAvailableViewRemoved(IAvailableSheetView view)
        {
            this._availableViewRemoved.OnNext(view);
        }

        private ISheetViewInfo CreateViewInfo(ISheetPresentation p)
        {
            // Stores the sheet's own Index, so ordering does not depend on the random Guid.
            return new SheetViewInfo(Guid.NewGuid(), p, GetSheetViewInfoFlags(p), p.Index);
        }


        public FormKey Id
        {
            get { return _id; }
        }

        public virtual IEnumerable<ISheetViewInfo> AllViews
        {
            get { return _allViews; }
        }


        public virtual IEnumerable<IAvailableSheetView> AvailableViews
        {
            get { return _availableViews; }
        }

        public abstract Structure.Forms.Active.ICellObservable<ICell> CreateCellObservable(INavigableByUniformId id);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose call returns here, so clearing happens only once.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                // Free any other managed objects here.
                _watermarks.Clear();
                // The providers are cleared before the references are dropped. After that,
                // AllViews, AvailableViews and Form return null.
                _dropTables.Clear();

                _form = null;
                _formPresentation = null;
                _allViews = null;
                _availableViews = null;
            }


            _disposed = true;
        }

        public abstract void SetActiveFormInformation(FormKey activeForm);

        public abstract void SetPriorActiveInformation(FormKey priorActiveForm);
    }



}
