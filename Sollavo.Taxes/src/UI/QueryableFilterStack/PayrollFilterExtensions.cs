/*
 * Turns groups of form type filter items into caption-keyed string groups and then into property
 * filters. The Payroll group is replaced by a "W2" group of supplied names, and that group also
 * gets a companion "1099" filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Taxes.UI.FilterStack;
using Sollavo.UI.Wpf.UI.QueryableFilterStack;

namespace Sollavo.Taxes.UI.QueryableFilterStack
{
    static class PayrollFilterExtensions
    {
        private const string W2FilterName = "W2";

        internal static IGrouping<string, string> FilterPayrollTypes(this IGrouping<FormEntityType, FormTypeFilterSection.FormTypeFilterItem> group, HashSet<string> typesForW2)
        {
            // Non-Payroll groups, and Payroll when no W2 names are given, keep their item names
            // under the entity type's description. Payroll with names such as A and B becomes key
            // "W2" holding exactly those names, dropping the group's own items.
            if (group.Key != FormEntityType.Payroll || typesForW2 == null || !typesForW2.Any())
            {
                return new FormTypeFilterSection.FormGrouping<string, string>(group.Key.ToDescription(), group.Select(i => i.Name));
            }
            return new FormTypeFilterSection.FormGrouping<string, string>(W2FilterName, typesForW2);
        }

        /// <summary>
        /// Works as an iterator, so filters are built only when enumerated. Each group yields one
        /// filter over its own values, and a "W2" group yields a second "1099" filter whose values
        /// are typesFor1099, or empty when that list is null.
        /// </summary>
        internal static IEnumerable<PropertyFilter> CreateFilter(this IGrouping<string, string> group, string propertyName, List<string> typesFor1099)
        {
            yield return new PropertyFilter
            {
                PropertyName = propertyName,
                Caption = group.Key,
                Rule = new FormTypeFilterSection.In
                {
                    Values = group,
                },
            };

            if (group.Key == W2FilterName)
            {
                yield return new PropertyFilter
                {
                    PropertyName = propertyName,
                    Caption = "1099",
                    Rule = new FormTypeFilterSection.In
                    {
                        Values = typesFor1099 ?? Enumerable.Empty<string>(),
                    },
                };
            }
        }
    }
}
