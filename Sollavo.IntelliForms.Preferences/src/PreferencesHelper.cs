/*
 * Keeps a static ordering of preference group names, with their help keywords, for the preferences
 * dialog. The static constructor registers six known groups with orders 0 to 5.
 * SortPreferenceGroups orders view-model groupings by that table, and any name not in it gets a
 * fresh number from a counter that starts at 100, so unknown groups sort after the known ones.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.IntelliForms.Preferences.Properties;
using Sollavo.IntelliForms.Preferences.UI;

namespace Sollavo.IntelliForms.Preferences
{
    internal static class PreferencesHelper
    {
        private static readonly IDictionary<string, int> PreferencesGroups;
        private static readonly IDictionary<string, string> PreferenceGroupHelpKeywords;

        static PreferencesHelper()
        {
            _lastIndex = 100;
            int index = 0;

            PreferencesGroups = new Dictionary<string, int>();
            PreferenceGroupHelpKeywords = new Dictionary<string, string>();

            AddPreferenceGroup(Resources.ManagersPreferences, index++);
            // Help keywords are keyed by the raw resource string, while group orders are keyed by
            // its normalized form.
            PreferenceGroupHelpKeywords.Add(Resources.ManagersPreferences, Resources.ManagersPreferencesHelpKeyword);
            AddPreferenceGroup(Resources.FormsPreferences, index++);
            PreferenceGroupHelpKeywords.Add(Resources.FormsPreferences, Resources.FormsPreferencesHelpKeyword);
            AddPreferenceGroup(Resources.DataEntryPreferences, index++);
            PreferenceGroupHelpKeywords.Add(Resources.DataEntryPreferences, Resources.DataEntryPreferencesHelpKeyword);
            AddPreferenceGroup(Resources.PrintPreferences, index++);
            PreferenceGroupHelpKeywords.Add(Resources.PrintPreferences, Resources.PrintPreferencesHelpKeyword);
            AddPreferenceGroup(Resources.LoginAndFirewallPreferences, index++);
            PreferenceGroupHelpKeywords.Add(Resources.LoginAndFirewallPreferences, Resources.LoginAndFirewallPreferencesHelpKeyword);
            AddPreferenceGroup(Resources.AutomaticUpdatesPreferences, index++);
            PreferenceGroupHelpKeywords.Add(Resources.AutomaticUpdatesPreferences, Resources.AutomaticUpdatesPreferencesHelpKeyword);
        }

        static int _lastIndex;

        /// <summary>
        /// Dictionary.Add throws when the normalized name is already present, so adding " Forms "
        /// after "forms" fails.
        /// </summary>
        public static void AddPreferenceGroup(string group, int order)
        {
            group = Normalize(group);
            PreferencesGroups.Add(group, order);
        }

        public static void RemovePreferenceGroup(string group)
        {
            group = Normalize(group);
            if (PreferencesGroups != null && PreferencesGroups.ContainsKey(group))
            {
                PreferencesGroups.Remove(group);
            }
        }

        public static int GetPreferenceGroup(string group)
        {
            group = Normalize(group);
            if (PreferencesGroups != null && PreferencesGroups.ContainsKey(group))
            {
                return PreferencesGroups[group];
            }
            // Each miss returns a new number and advances the counter, so the same unknown name
            // gets 100 on one call and 101 on the next; unknown groups are ordered by when they
            // are looked up.
            return _lastIndex++;
        }

        public static string GetHelpKeyword(string group)
        {
            // The lookup uses the name as given, without normalizing it, and a missing name yields
            // an empty string.
            return PreferenceGroupHelpKeywords.ContainsKey(group) ? PreferenceGroupHelpKeywords[group] : string.Empty;
        }

        public static IEnumerable<IGrouping<string, BasePreferenceViewModel>> SortPreferenceGroups(IEnumerable<IGrouping<string, BasePreferenceViewModel>> groups)
        {
            var list = groups.ToList();
            if (groups == null || list.Any() == false)
            {
                return list;
            }

            // OrderBy is stable, so groups with equal order keep their input order; the query is
            // lazy, so unknown groups draw new numbers each time the result is enumerated.
            return from i in list
                let g = new { i, Order = GetGroupOrder(i) }
                orderby g.Order
                select g.i;
        }

        static int GetGroupOrder(IGrouping<string, BasePreferenceViewModel> item)
        {
            return GetPreferenceGroup(item.Key);
        }

        static string Normalize(string group)
        {
            // Trimming and lower-casing turn " Forms " and "forms" into the same key; a null name
            // throws here.
            return group.Trim().ToLower();
        }
    }
}
