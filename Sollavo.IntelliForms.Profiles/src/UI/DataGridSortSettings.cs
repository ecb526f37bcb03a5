using System.ComponentModel;

namespace Sollavo.IntelliForms.Profiles.UI
{
    /// <summary>
    /// One sort of a profiles grid, stored in the preferences under the tab's sort key: the
    /// column's sort member path and its direction.
    /// </summary>
    public class DataGridSortSettings
    {
        public string SortMemberPath { get; set; }

        public ListSortDirection SortDirection { get; set; }
    }
}
