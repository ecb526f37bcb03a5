using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.Profiles.UI
{
    /// <summary>
    /// The open forms to apply a profile to, in display order (Rank).
    /// </summary>
    public class SelectFormDialogViewModel : StandardDialogViewModel
    {
        public SelectFormDialogViewModel(IEnumerable<SelectableForm<IForm>> items)
        {
            Items = items.OrderBy(i => i.Rank).ToList();
        }

        public IList<SelectableForm<IForm>> Items { get; private set; }

        public IEnumerable<SelectableForm<IForm>> SelectedItems => Items.Where(i => i.IsSelected).ToList();
    }
}
