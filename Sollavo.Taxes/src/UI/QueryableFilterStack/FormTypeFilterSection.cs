/*
 * Builds a filter section whose filters come from the form masters held by the manifest server:
 * one filter set per form entity type, plus a final "Other" filter that matches anything the type
 * filters do not. CreateFilters builds the list lazily from RefreshVisibleFilters and runs only
 * once; a ManifestChanged notification clears the _filtersCreated flag so the next refresh
 * rebuilds it. The static CustomModifier is shared by every instance. It supplies the allowed
 * entity types, their order, and the W-2 and 1099 type lists that are passed into the grouping and
 * filter-creation steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows;
using CommonServiceLocator;
using Raven.Client.Linq;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Manifests;
using Sollavo.UI.Wpf.UI.FilterStack;
using Sollavo.UI.Wpf.UI.QueryableFilterStack;
using FilterSection = Sollavo.UI.Wpf.UI.QueryableFilterStack.FilterSection;
using PropertyFilter = Sollavo.UI.Wpf.UI.QueryableFilterStack.PropertyFilter;
using CompositeFilterRule = Sollavo.UI.Wpf.UI.QueryableFilterStack.CompositeFilterRule;

namespace Sollavo.Taxes.UI.QueryableFilterStack
{
    public class FormTypeFilterSection : FilterSection
    {
        #region fields

        #region members

        /// <summary>
        /// Set at the start of a build, so a manifest or repository that is missing leaves Filters
        /// empty until ManifestChanged resets this flag.
        /// </summary>
        private bool _filtersCreated;
        /// <summary>
        /// Used when no modifier, or no modifier type list, is set. The array order is the order of
        /// the type groups in the filter list.
        /// </summary>
        private static readonly FormEntityType[] DefaultFormEntityTypes = { FormEntityType.Individual, FormEntityType.C_Corp, FormEntityType.S_Corp, FormEntityType.Partnership, FormEntityType.Fiduciary, FormEntityType.Benefit, FormEntityType.NonProfit };
        private static IFormTypeFilterSectionModifier _modifier;
        /// <summary>
        /// Static and shared by all sections. It is read both to drop entity types and to order the
        /// groups.
        /// </summary>
        private static FormEntityType[] _availableTypes = DefaultFormEntityTypes;

        #endregion members

        #region dependency properties

        /// <summary>
        /// The default "Type" is the property name given to every generated filter, including
        /// "Other".
        /// </summary>
        public static readonly DependencyProperty FormTypePropertyNameProperty = DependencyProperty.Register("FormTypePropertyName", typeof(string), typeof(FormTypeFilterSection), new PropertyMetadata("Type"));

        #endregion

        #region inner classes

        internal class In : ExpressionRule
        {
            /// <summary>
            /// Picks the generic In overload whose second parameter is an interface type, closed
            /// over string. FirstOrDefault gives null if no overload matches.
            /// </summary>
            private static readonly MethodInfo InMethod = typeof(RavenQueryableExtensions).GetMethods()
                .Where(m => m.Name == "In" && m.IsGenericMethodDefinition && m.GetParameters().ElementAt(1).ParameterType.IsInterface)
                .Select(m => m.MakeGenericMethod(typeof(string)))
                .FirstOrDefault();

            public static readonly DependencyProperty ValuesProperty = DependencyProperty.Register("Values", typeof(IEnumerable<string>), typeof(In), new PropertyMetadata(Enumerable.Empty<string>()));

            #region properties

            public IEnumerable<string> Values
            {
                get { return (IEnumerable<string>)GetValue(ValuesProperty); }
                set { SetValue(ValuesProperty, value); }
            }

            #endregion

            public override Expression Filter(Expression param)
            {
                // Builds a call to the In extension with the bound parameter expression and the
                // current Values as a constant.
                return Expression.Call(InMethod, param, Expression.Constant(Values));
            }
        }

        /// <summary>
        /// Derives from In, so the "Other" filter's OfType&lt;In&gt;() also collects the values of
        /// NotIn rules.
        /// </summary>
        internal class NotIn : In
        {
            public override Expression Filter(Expression param)
            {
                return Expression.Not(base.Filter(param));
            }
        }

        /// <summary>
        /// A List that also implements IGrouping, so a key and a materialized element list can be
        /// passed on as one grouping.
        /// </summary>
        internal class FormGrouping<TKey, TElement> : List<TElement>, IGrouping<TKey, TElement>
        {
            #region properties

            public TKey Key { get; }

            #endregion

            public FormGrouping(TKey key, IEnumerable<TElement> items)
                : base(items)
            {
                this.Key = key;
            }
        }

        internal class FormGrouping
        {
            /// <summary>
            /// A non-generic entry point so the type arguments are inferred from key and elements.
            /// </summary>
            public static FormGrouping<TKey, TElement> Create<TKey, TElement>(TKey key, IEnumerable<TElement> elements)
            {
                return new FormGrouping<TKey, TElement>(key, elements);
            }
        }

        /// <summary>
        /// Pairs one form name with one entity type. A form that maps to several types produces one
        /// item per type.
        /// </summary>
        internal class FormTypeFilterItem
        {
            #region properties

            public string Name { get; }
            public FormEntityType Type { get; }

            #endregion

            public FormTypeFilterItem(string name, FormEntityType type)
            {
                this.Name = name;
                this.Type = type;
            }
        }

        #endregion

        #endregion fields

        #region constructors

        public FormTypeFilterSection()
        {
            // The handler runs on the dispatcher thread, where the section's filter state is
            // changed.
            ServiceLocator.Current.GetInstance<IManifestServer>()
                .ManifestChanged
                .ObserveOnDispatcher()
                .Subscribe(ManifestChanged);
        }

        #endregion constructors

        #region properties

        #region dependency property backed

        public string FormTypePropertyName
        {
            get { return (string)GetValue(FormTypePropertyNameProperty); }
            set { SetValue(FormTypePropertyNameProperty, value); }
        }

        #endregion dependency property backed

        public static IFormTypeFilterSectionModifier CustomModifier
        {
            get
            {
                return _modifier;
            }

            set
            {
                // A null modifier, or a modifier with null FormEntityTypes, restores the defaults.
                // Sections that have already built their filters keep them until their next
                // rebuild.
                _availableTypes = value?.FormEntityTypes ?? DefaultFormEntityTypes;
                _modifier = value;
            }
        }

        public static FormEntityType[] AvailableTypes => _availableTypes;

        #endregion properties

        #region methods

        protected override void RefreshVisibleFilters()
        {
            // The rebuild and the base refresh run inside one suspension scope, which the using
            // block ends even if CreateFilters throws.
            using (SuspendChangeNotifications(FilterChangeSource.Filter))
            {
                this.CreateFilters();
                base.RefreshVisibleFilters();
            }
        }

        private void ManifestChanged(IManifestServer server)
        {
            this._filtersCreated = false;
            // Raised with Load as the source after the flag is cleared, so whatever refresh
            // follows rebuilds from the new manifest.
            this.OnFilterSectionChanged(FilterChangeSource.Load);
        }

        private void CreateFilters()
        {
            if (this._filtersCreated)
            {
                return;
            }

            this._filtersCreated = true;

            this.Filters.Clear();

            var manifest = ServiceLocator.Current.GetInstance<IManifestServer>();
            if (manifest == null)
            {
                return;
            }

            var masters = manifest.FormMasterMetadataRepository();
            if (masters == null)
            {
                return;
            }

            // Null when there is no modifier or no W-2 list. Otherwise it is a set of those names
            // that is handed to FilterPayrollTypes for each group.
            var w2Types = _modifier?.TypesForW2 == null ? null : new HashSet<string>(_modifier.TypesForW2);

            // For known form types, we want a list of valid types
            // for ex: For form IndividualProForma, we could have 3 different types: Individual, Fiduciary, Partnerships and S Corp.
            var groups = masters.Descriptors.WhereNotNull()
                .Where(d => d.Metadata.HasValue(FormMasterMetadata.MainForm) && d.Metadata[FormMasterMetadata.MainForm].AsBool &&
                            d.Metadata.HasValue(FormMasterMetadata.FormGroup) && d.Metadata[FormMasterMetadata.FormGroup].AsString == "f")
                .SelectMany(d => FormEntityTypeHelper.GetEntityTypesFromFormType(d.Metadata[FormMasterMetadata.FormType].AsString),
                            (d, type) => new { d, type })

                // At this point we have an enumerable tuple with all storedItemDescriptors and the list of types
                .Select(a => new { a, form = new FormTypeFilterItem(a.d.Metadata[FormMasterMetadata.FormName].AsString, a.type) })

                // Keep only the types that are available
                .Join(_availableTypes, a => a.a.type, t => t, (a, t) => new { a, t })

                // Here, FormTypeFilterItem contains information about one form with one type
                // for ex: If IndividualProForma has 3 principal type, we will have 3 FormTypeFilterItem
                // All form will appear 1 time per form type in the list
                .GroupBy(a => a.a.form.Type, a => a.a.form)

                // Order the type groups in the order of the available types
                .OrderBy(g => Array.IndexOf(_availableTypes, g.Key))
                .Select(g => g.FilterPayrollTypes(w2Types));

            // The query runs here, after Filters was cleared. Groups come in _availableTypes
            // order: with the defaults, Individual (index 0) comes before Fiduciary (index 4). A
            // type missing from _availableTypes gets no group.
            this.Filters.AddRange(groups.SelectMany(s => s.CreateFilter(this.FormTypePropertyName, _modifier?.TypesFor1099)));

            // The "Other" rule is an All seed with one NotIn added for each In-based rule already
            // in Filters. For example, rules In{A,B} and In{C} give All{NotIn{A,B}, NotIn{C}}.
            // With no such rules, the seed stays empty.
            var other = new PropertyFilter
            {
                PropertyName = this.FormTypePropertyName,
                Caption = "Other",
                Rule = this.Filters.OfType<PropertyFilter>()
                    .Select(f => f.Rule)
                    .OfType<In>()
                    .Select(r => r.Values)
                    .Aggregate(
                        new All(),
                        (rule, values) =>
                        {
                            ((CompositeFilterRule)rule).Rules.Add(new NotIn { Values = values });
                            return rule;
                        })
            };

            // Added after the query so its rule sees every type filter but not itself.
            this.Filters.Add(other);
        }

        #endregion
    }
}
