/*
 * Builds formsets by getting an active formset from an IActiveFormsetFactory, attaching formset
 * data (creating empty data when none is passed) and loading default forms from the master
 * repository. Create runs its steps in a fixed order: PreCalculate notification, data
 * initialization, default-form loading, then the Created notification, with flags able to skip
 * some of them. After creation it listens to the formset's GenEvent so that a "LOADWB" event loads
 * a named form into that formset, optionally marking it hidden through formset metadata. Created
 * subscribers, such as AppFormsetManager, therefore receive a formset whose data and default forms
 * are already in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Model;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using Metadata_ = Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Metadata;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public class AppFormsetFactory : IFormsetFactory, IFormsetPreCalculateInterceptor
    {
        private const string HiddenWb = "HIDDENWB";
        /// <summary>
        /// AddDefaultForms tries these names in this order, so HIDDENWB is added before MAININFO.
        /// </summary>
        private static readonly string[] DefaultForms = new[] {HiddenWb, "MAININFO"};
        private static readonly ILog Log = LogFactory.Create(LogTypes.Template | LogTypes.Calculation | LogTypes.Initialization | LogTypes.Performance);

        private readonly IActiveFormsetFactory _activeFormsetFactory;
        private readonly ISubject<IFormset> _created;
        private readonly FormsetDataFactory _formsetDataFactory;
        private readonly Masters.IFormMasterRepository _masterRepository;
        private readonly Subject<FormsetPreCalculateArgs> _preCalculateSubject;

        /// <summary>
        /// The active formset factory gets a static-calc resolver built on the same master
        /// repository, so forms added here and forms resolved during calculation come from one
        /// source.
        /// </summary>
        public AppFormsetFactory(Masters.IFormMasterRepository masterRepository, bool regressionMode = false)
            : this(masterRepository, new ActiveFormsetFactory(new AppStaticCalcFormResolver(masterRepository), regressionMode))
        {
        }

        private AppFormsetFactory(Masters.IFormMasterRepository masterRepository, IActiveFormsetFactory activeFormsetFactory)
        {
            _created = new Subject<IFormset>();
            _masterRepository = masterRepository;
            _formsetDataFactory = new FormsetDataFactory();
            _activeFormsetFactory = activeFormsetFactory;
            _preCalculateSubject = new Subject<FormsetPreCalculateArgs>();
        }

        /// <summary>
        /// Lets tests supply a substitute active formset factory instead of the
        /// ActiveFormsetFactory built by the public constructor.
        /// </summary>
        internal static AppFormsetFactory ForTesting(Masters.IFormMasterRepository masterRepository, IActiveFormsetFactory activeFormsetFactory)
        {
            return new AppFormsetFactory(masterRepository, activeFormsetFactory);
        }

        /// <summary>
        /// PreCalculate event raised before the data of a new formset is initialized.
        /// </summary>
        public IObservable<FormsetPreCalculateArgs> PreCalculate
        {
            get { return _preCalculateSubject; }
        }

        /// <summary>
        /// The data is keyed by the string form of the new GUID-based id, so the formset and its
        /// data share one identity.
        /// </summary>
        public IFormset Create(FormsetFactoryCreateFlags createdEventFlags = FormsetFactoryCreateFlags.None)
        {
            var id = new FormsetId(Guid.NewGuid());
            IFormsetData data = _formsetDataFactory.Create(id.ToString());
            return Create(id, data, createdEventFlags);
        }

        /// <summary>
        /// When data is null, empty data keyed by the id's string form is created, matching what
        /// the parameterless overload does.
        /// </summary>
        public IFormset Create(FormsetId id, IFormsetData data = null, FormsetFactoryCreateFlags createdEventFlags = FormsetFactoryCreateFlags.None)
        {
            using (Log.CreateScope("Formset.Creation"))
            {
                var formset = _activeFormsetFactory.Create(id);
                if (data == null)
                {
                    data = _formsetDataFactory.Create(id.ToString());
                }

                // PreCalculate handlers, data initialization, default-form loading and the Created
                // event all run inside this one non-modification scope, which closes only after
                // the formset is returned.
                using (data.CreateNonModificationScope("Formset.Initialization"))
                {
                    using (var logPreCalcScope = Log.CreateScope("Formset.Creation.PrecalculationEvent"))
                    {
                        // Handlers receive the formset and its data before InitializeFormsetData
                        // runs, so anything they change in the data is already present when
                        // initialization reads it.
                        if (!createdEventFlags.HasFlag(FormsetFactoryCreateFlags.SuppressPreCalculateEvent))
                            _preCalculateSubject.OnNext(new FormsetPreCalculateArgs(formset, data));
                    }

                    using (var logInitScope = Log.CreateScope("Formset.Creation.InitializeData"))
                    {
                        formset.InitializeFormsetData(data);
                    }

                    using (var logFormsetCreatedEvent = Log.CreateScope("Formset.DefaultForm Initialization/CreatedEvent"))
                    {
                        // DontAddDefaultForms overrides DontAddMainInfo; DontAddMainInfo on its
                        // own adds only HIDDENWB.
                        if (!createdEventFlags.HasFlag(FormsetFactoryCreateFlags.DontAddDefaultForms))
                        {
                            if (createdEventFlags.HasFlag(FormsetFactoryCreateFlags.DontAddMainInfo))
                                AddDefaultForms(formset, HiddenWb);
                            else
                                AddDefaultForms(formset);
                        }

                        // Raised only after default forms are loaded, so Created subscribers never
                        // see a formset without them.
                        if (!createdEventFlags.HasFlag(FormsetFactoryCreateFlags.SuppressCreatedEvent))
                            _created.OnNext(formset);

                        // The GenEvent subscription is made for every formset, even when the
                        // Created event is suppressed.
                        formset.GenEvent.Subscribe(x => OnGenEvent(x, formset));

                        return formset;
                    }
                }
            }
        }

        public IObservable<IFormset> Created
        {
            get { return _created; }
        }

        /// <summary>
        /// Ignores every event except LOADWB (case-insensitive), and stops when the formset's
        /// IgnoreLoadWb metadata is true, the form is already loaded, or the confirmation returns
        /// false. For example, Arg1 "forms/ABC.vts" gives table "ABC".
        /// </summary>
        private void OnGenEvent(GenEventData data, IFormset formset)
        {
            if (!data.Name.EqualsIgnoreCase("LOADWB")) return;
            if (formset.Metadata.HasValue(FormsetMetadata.IgnoreLoadWb) &&
                formset.Metadata.GetValue(FormsetMetadata.IgnoreLoadWb).AsBool) return;
            var table = Path.GetFileNameWithoutExtension(data.Arg1.AsString);
            if (formset.IsFormLoaded(table)) return;
            if (!formset.ConfirmLoadWbOperation(new LoadWbConfirmEventArgs(table, data.Context.GetFormKey())))
                return;
            // LoadWbHiddenForms lists hidden loads still in progress. For a hidden load of "Y"
            // with the list ["X"], the metadata holds ["X","Y"] while AddForm runs, then goes back
            // to ["X"]. The key is deleted once the list is empty.
            var hiddenForms = formset.Metadata.HasValue(FormsetMetadata.LoadWbHiddenForms)
                                  ? formset.Metadata.GetValue(FormsetMetadata.LoadWbHiddenForms).AsValueList.Select(x => x.AsString).ToList()
                                  : new List<string>();
            var hidden = data.Arg3.AsBool;
            if (hidden)
            {
                hiddenForms.Add(table);
                var variant = Variant.Create(hiddenForms.Select(Variant.Create));
                formset.Metadata.SetValue(FormsetMetadata.LoadWbHiddenForms, variant);
            }

            var form = formset.AddForm(table);

            // When a hidden load's AddForm returns null, the table name stays in
            // LoadWbHiddenForms.
            if (!hidden || form == null)
                return;
            ((Metadata_.IHasMetadata)form).Metadata.SetValue(FormMetadata.IsHidden, true);
            hiddenForms.Remove(table);
            if (hiddenForms.IsEmpty())
                formset.Metadata.DeleteValue(FormsetMetadata.LoadWbHiddenForms);
            else
            {
                var variant = Variant.Create(hiddenForms.Select(Variant.Create));
                formset.Metadata.SetValue(FormsetMetadata.LoadWbHiddenForms, variant);
            }
        }

        /// <summary>
        /// Returns null when the repository has no descriptor with that name.
        /// </summary>
        public FormMasterId GetFormMasterIdByName(string formName)
        {
            return _masterRepository.GetDescriptorByName(formName)?.Id;
        }

        /// <summary>
        /// Adds the default forms to the formset.
        /// </summary>
        public void AddDefaultForms(IFormset formset)
        {
            AddDefaultForms(formset, DefaultForms);
        }

        /// <summary>
        /// Names already loaded or without a descriptor in the repository are skipped silently, so
        /// a missing master does not raise an error.
        /// </summary>
        private void AddDefaultForms(IFormset formset, params string[] defaultForms)
        {
            // the default forms we want what are in the master repo and not loaded already
            defaultForms
                .Where(form => !formset.IsFormLoaded(form))
                .Where(form => _masterRepository.GetDescriptorByName(form) != null)
                .ForEach(f => { formset.AddForm(f); });
        }
    }
}
