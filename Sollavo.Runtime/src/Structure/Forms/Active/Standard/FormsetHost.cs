/*
 * Holds formsets by name and creates each one the first time it is asked for, through a
 * DictionaryItemProvider. The three constructors differ only in how static calc forms are
 * resolved: a built-in in-memory resolver, one backed by a form master repository, or a resolver
 * the caller supplies. Each new formset gets a FormsetRef for its name and the regression-test
 * flag. When autoCreateFormsetData is set, it also gets freshly created data. Renaming a formset
 * throws, and deleting one does nothing here.
 */
namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    using Sollavo.Core.Collections;
    using Sollavo.Runtime.Structure.Forms.Data.Standard;
    using Sollavo.Runtime.Structure.Forms.Masters;
    using Sollavo.Runtime.Structure.Forms.Static;
    using Sollavo.Runtime.Structure.Forms.Static.Standard;

    public class FormsetHost : IFormsetHost
    {
        private readonly bool _autoCreateFormsetData;
        private readonly bool _regressionTestMode;
        private readonly IStaticCalcFormResolver _calcFormResolver;
        private readonly IItemProvider<string, IFormset> _formsets;

        public FormsetHost(bool autoCreateFormsetData, bool regressionTestMode = false)
            : this(new NoRepositoryStaticCalcFormResolver(), autoCreateFormsetData, regressionTestMode)
        {
        }

        public FormsetHost(IFormMasterRepository masterRepository, bool autoCreateFormsetData, bool regressionTestMode = false)
            : this(new DefaultMasterRepositoryStaticCalcFormResolver(masterRepository), autoCreateFormsetData, regressionTestMode)
        {
        }

        public FormsetHost(IStaticCalcFormResolver calcFormResolver, bool autoCreateFormsetData, bool regressionTestMode = false)
        {
            _calcFormResolver = calcFormResolver;
            _autoCreateFormsetData = autoCreateFormsetData;
            _regressionTestMode = regressionTestMode;
            // The three callbacks create, rename and delete formsets for the provider.
            _formsets = new DictionaryItemProvider<string, Formset>(CreateFormset, ChangeFormsetId, OnDeleteFormset);
        }

        private static void ChangeFormsetId(Formset arg1, string arg2)
        {
            // Formset names cannot change once a formset is created.
            throw new System.InvalidOperationException();
        }

        private static void OnDeleteFormset(Formset obj)
        {
        }

        private Formset CreateFormset(string name)
        {
            var formset = new Formset(_calcFormResolver, new FormsetRef(name), _regressionTestMode);
            if (_autoCreateFormsetData)
            {
                var fdf = new FormsetDataFactory();
                var fd = fdf.Create(name);
                // The data is attached before the formset is returned to the provider.
                formset.InitializeFormsetData(fd);
            }

            return formset;
        }

        public IItemProvider<string, IFormset> Formsets => this._formsets;

        /// <summary>
        /// In-memory resolver that keeps one StaticCalcForm per FormMasterId; existingIds and
        /// allowUpdates are not used.
        /// </summary>
        private class NoRepositoryStaticCalcFormResolver : IStaticCalcFormResolver
        {
            private readonly System.Collections.Generic.IDictionary<FormMasterId, IStaticCalcForm>
                _staticCalcForms = new System.Collections.Generic.Dictionary<FormMasterId, IStaticCalcForm>();

            public IStaticCalcForm Resolve(FormMasterId id, System.Collections.Generic.IEnumerable<FormMasterId> existingIds, bool allowUpdates)
            {
                // A null or empty name gets a new form on every call, and that form is never
                // cached.
                if (string.IsNullOrEmpty(id.Name)) return new StaticCalcForm(id);

                // A later request with an equal id returns the instance created first, so it is
                // shared.
                if (_staticCalcForms.TryGetValue(id, out var staticCalcForm))
                {
                    return staticCalcForm;
                }

                staticCalcForm = new StaticCalcForm(id);
                _staticCalcForms.Add(id, staticCalcForm);
                return staticCalcForm;
            }
        }
    }
}
