/*
 * Builds a filter section that classifies form names by entity type. It creates one filter on the
 * "Type" property for each listed FormEntityType, plus an "Other" filter for types that carry
 * flags outside that list and Corporate. Each rule turns the filtered value, a form name, into a
 * FormEntityType through a static cache filled on demand from the manifest server's form master
 * metadata. When the manifest changes, the cache is emptied and the visible filters are refreshed
 * at once if the section is loaded, or on its next Loaded event otherwise.
 */
using CommonServiceLocator;
using Prism;
using Prism.Commands;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Manifests;
using Sollavo.UI.Wpf.UI.FilterStack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;


namespace Sollavo.Taxes.UI.FilterStack
{
    public class FormTypeFilterSection : FilterSection
    {
        static FormTypeFilterSection()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(FormTypeFilterSection),
                new FrameworkPropertyMetadata(typeof(FormTypeFilterSection)));
        }

        public FormTypeFilterSection()
        {
            CreateFilters();

            // ObserveOnDispatcher delivers manifest notifications on the dispatcher thread, so the
            // refresh that follows runs on the UI thread.
            ServiceLocator.Current.GetInstance<IManifestServer>().ManifestChanged
                .ObserveOnDispatcher()
                .Subscribe(ManifestChanged);

            // _isLoaded records whether the section is currently loaded, which lets
            // ManifestChanged choose between refreshing now and deferring.
            Loaded += (_, __) =>
            {
                _isLoaded = true;

                if (_refreshVisibleFiltersOnNextLoad)
                {
                    RefreshVisibleFilters();
                }
            };
            Unloaded += (_, __) =>
            {
                _isLoaded = false;
            };
        }

        private void ManifestChanged(IManifestServer server)
        {
            // The cache is static, so clearing it affects every section; the next lookup of each
            // name then reads the new manifest.
            FormTypeMap.Clear();
            if (_isLoaded)
            {
                RefreshVisibleFilters();
            }
            else
            {
                _refreshVisibleFiltersOnNextLoad = true;
            }
        }

        protected override void RefreshVisibleFilters()
        {
            // Any refresh, not only the deferred one, clears the pending flag, so a section that
            // has already refreshed does not refresh again on Loaded.
            _refreshVisibleFiltersOnNextLoad = false;
            base.RefreshVisibleFilters();
        }

        private void CreateFilters()
        {
            foreach (var knownFormEntityType in FormEntityTypes)
            {
                var filter = new PropertyFilter
                {
                    PropertyName = "Type",
                    Caption = knownFormEntityType.ToDescription(),
                    Rule = new FormTypeRule(knownFormEntityType),
                };
                Filters.Add(filter);
            }

            // The mask is every listed flag plus Corporate. A form typed Individual alone has no
            // bit outside it, so Other skips it, while a type carrying any other flag matches
            // Other even if it also matches a listed filter.
            var otherFilter = new PropertyFilter
            {
                PropertyName = "Type",
                Caption = "Other",
                Rule = new OtherFormTypeRule(FormEntityTypes.Aggregate((prev, cur) => prev | cur) | FormEntityType.Corporate),
            };
            Filters.Add(otherFilter);
        }

        /// <summary>
        /// Matches a form name whose looked-up type contains every bit of this rule's flag, so a
        /// type combining two listed flags passes both filters; non-string values never match.
        /// </summary>
        private class FormTypeRule : DependencyObject, IFilterRule
        {
            private readonly FormEntityType _formEntityType;

            public FormTypeRule(FormEntityType formEntityType)
            {
                _formEntityType = formEntityType;
            }

            public bool Matches(object value)
            {
                if (!(value is string formName))
                    return false;

                var formType = GetFormType(formName);
                return Matches(formType);
            }

            protected virtual bool Matches(FormEntityType formType)
            {
                return formType.HasFlag(FormEntityType);
            }

            public event EventHandler RuleChanged;
            protected virtual void OnRuleChanged(object sender, EventArgs e)
            {
                RuleChanged?.Invoke(sender, e);
            }
            /// <summary>
            /// Raises RuleChanged with the rule itself as the sender and empty event data.
            /// </summary>
            public void RaiseRuleChanged()
            {
                OnRuleChanged(this, EventArgs.Empty);
            }

            public FormEntityType FormEntityType => _formEntityType;
        }

        private class OtherFormTypeRule : FormTypeRule
        {
            public OtherFormTypeRule(FormEntityType knownFormEntityType)
                : base(knownFormEntityType)
            {
            }

            /// <summary>
            /// Uses the base flag as an exclusion mask: a type matches only if it has some bit
            /// outside that mask, so None and types made only of masked flags never match.
            /// </summary>
            protected override bool Matches(FormEntityType formEntityType)
            {
                return (formEntityType & ~FormEntityType) != 0;
            }
        }

        /// <summary>
        /// Shared by all sections and holds form-name-to-type results until ManifestChanged clears
        /// it.
        /// </summary>
        static Dictionary<string, FormEntityType> FormTypeMap = new Dictionary<string, FormEntityType>();
        private bool _isLoaded;
        private bool _refreshVisibleFiltersOnNextLoad;

        private static FormEntityType GetFormType(string formName)
        {
            // LookupFormType is passed as the factory for names that are not yet cached.
            return FormTypeMap.GetOrAdd(formName, LookupFormType);
        }

        /// <summary>
        /// Returns None when the manifest, its form master repository or a descriptor with this
        /// form name is missing. Otherwise the first descriptor whose FormName equals formName
        /// supplies the type string that FormEntityTypeHelper converts.
        /// </summary>
        private static FormEntityType LookupFormType(string formName)
        {
            // lookup form type
            var manifest = ServiceLocator.Current.GetInstance<IManifestServer>();
            if (manifest == null)
                return FormEntityType.None;

            var formMasters = manifest.FormMasterMetadataRepository();
            if (formMasters == null)
                return FormEntityType.None;

            var descriptor = formMasters.Descriptors.FirstOrDefault(d => d.Metadata[FormMasterMetadata.FormName].AsString == formName);
            if (descriptor == null)
                return FormEntityType.None;

            var stateCodeType = descriptor.Metadata[FormMasterMetadata.FormType].AsString;
            return FormEntityTypeHelper.GetEntityTypeFromFormType(stateCodeType);
        }

        /// <summary>
        /// This order sets the order of the per-type filters, and Other is added after them.
        /// </summary>
        private static readonly FormEntityType[] FormEntityTypes = new FormEntityType[] {
            FormEntityType.Individual,
            FormEntityType.C_Corp,
            FormEntityType.S_Corp,
            FormEntityType.Partnership,
            FormEntityType.Fiduciary,
            FormEntityType.Benefit,
            FormEntityType.NonProfit,
        };
    }
}
