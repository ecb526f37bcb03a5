/*
 * Plain settable description of one toolbar button: caption, normal and disabled images, tooltip,
 * automation ID, and a command with a string parameter; it holds no logic.
 */
using System.Windows.Input;

namespace Sollavo.Taxes.UI
{
    public class AppToolbarItem
    {
        public string Caption { get; set; }
        public string Image { get; set; }
        public object Tag { get; set; }
        public string ImageDisabled { get; set; }
        public string Tooltip { get; set; }
        public string AutomationId { get; set; }
        public ICommand Command { get; set; }
        public string CommandParameter { get; set; }
    }
}
