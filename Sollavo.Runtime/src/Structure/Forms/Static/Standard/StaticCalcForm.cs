/*
 * Root of a static calc model: a form identified by its master id. It owns case-insensitive
 * collections of sheets and global named references, a metadata provider and a list of
 * presentation names. Sheets and named references are built by the factories given to their
 * dictionary providers and are renamed through ISupportsKeyChange. Children report changes by
 * calling Notify with their uniform id. That id is pushed through a ref-counted watcher and comes
 * out on ModelUpdated. Navigation by uniform id starts here and picks a child collection by the
 * segment's axis.
 */
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;

namespace Sollavo.Runtime.Structure.Forms.Static.Standard
{
    public class StaticCalcForm : NavigableBase<FormMasterId>, IStaticCalcForm
    {
        private readonly IItemProvider<string, IStaticCalcNamedReference> _namedReferences;
        private readonly IItemProvider<string, IStaticCalcSheet> _sheets;
        private readonly BasicRefCountedWatcher<IUniformId, UnusedType> _watcher;

        readonly IItemProvider<MetadataKey, IMetadataValue> _metadata = new LazyItemProvider<MetadataKey, IMetadataValue, MetadataItemProviderTraits>();

        private FormMasterId _id;
        private string _formKeyName;

        private readonly IStaticCalcSheetPresentationNames _names = new StaticCalcSheetPresentationNames();

        public StaticCalcForm(FormMasterId id)
        {
            _id = id;
            // Names compare with OrdinalIgnoreCase, so "Sheet1" and "SHEET1" are the same sheet.
            // The second lambda is the rename hook; it updates the sheet's own Name so that its Id
            // matches the new key.
            _sheets = new DictionaryItemProvider<string, IStaticCalcSheet>(StringComparer.OrdinalIgnoreCase, name => new StaticCalcSheet(this, name), (sheet, name) => ((ISupportsKeyChange<string>)sheet).ChangeKey(name));
            // Named references created here have this form as parent, which gives them the
            // GlobalName axis rather than LocalName.
            _namedReferences = new DictionaryItemProvider<string, IStaticCalcNamedReference>(StringComparer.OrdinalIgnoreCase, sname => new StaticCalcNamedReference<StaticCalcForm,FormMasterId>(this, sname), (nref, sname) => ((ISupportsKeyChange<string>)nref).ChangeKey(sname));
            _watcher = new BasicRefCountedWatcher<IUniformId, UnusedType>();
        }

        /// <summary>
        /// Null marks the form as the top of the navigation tree.
        /// </summary>
        public override INavigableByUniformId ParentNavigator
        {
            get { return null; }
        }

        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            // The segment's axis id is read as a FormsetDomainAxes value to choose which child
            // collection resolves the segment.
            var axis = (FormsetDomainAxes)segment.Axis.AxisId;
            switch (axis)
            {
                case FormsetDomainAxes.Sheet:
                    return Sheets.GetChild(segment);

                case FormsetDomainAxes.GlobalName:
                    return NamedReferences.GetChild(segment);

                case FormsetDomainAxes.Metadata:
                    throw new NotImplementedException("Metadata Axis not implemented on Form");

                default:
                    throw new ArgumentOutOfRangeException("segment", "Invalid segment axis");
            }
        }



        public override FormMasterId Id
        {
            get
            {
                return _id;
            }
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.FormMaster;
        }


        /// <summary>
        /// Replaces the value returned by Id without raising any notification.
        /// </summary>
        public void SetFormMasterId(FormMasterId id)
        {
            _id = id;
        }

        public string FormKeyName
        {
            // Falls back to the master id's name until a value is set; setting null brings the
            // fallback back.
            get { return _formKeyName ?? _id.Name; }
            set { _formKeyName = value; }
        }

        public string FormKeyOriginalTableName { get; set; }

        public IItemProvider<string, IStaticCalcSheet> Sheets
        {
            get { return _sheets; }
        }


        public IItemProvider<string, IStaticCalcNamedReference> NamedReferences
        {
            get { return _namedReferences; }
        }

        public IObservable<IUniformId> ModelUpdated
        {
            get
            {
                // Each subscriber receives the UniformId passed to every Notify call made by
                // sheets, cells or named references.
                return _watcher.GetObservable(UnusedType.Unavailable);
            }
        }

        public void SaveAst()
        {
            
        }

        public IStaticCalcSheetPresentationNames PresentationNames
        {
            get { return _names; }
        }

        /// <summary>
        /// Any metadata attached to the form (for example, custom information added a volume level)
        /// </summary>
        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues => _metadata;

        public void Notify(IUniformId id)
        {
            _watcher.OnNext(id);
        }
    }
}
