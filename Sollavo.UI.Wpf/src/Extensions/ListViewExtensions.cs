using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Sollavo.UI.Wpf.Extensions
{
    public static class ListViewExtensions
    {
        /// <summary>
        /// Removes from the list view's GridView the columns whose header text is one of the given
        /// headers. A list view without a GridView is left as it is.
        /// </summary>
        public static void RemoveColumn(this ListView listView, IEnumerable<string> headers)
        {
            var gridView = listView.View as GridView;
            if (gridView == null || headers == null)
            {
                return;
            }

            var names = new HashSet<string>(headers);
            foreach (var column in gridView.Columns.Where(c => c.Header != null && names.Contains(c.Header.ToString())).ToList())
            {
                gridView.Columns.Remove(column);
            }
        }
    }
}
