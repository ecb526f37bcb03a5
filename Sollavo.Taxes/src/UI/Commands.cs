/*
 * Holds one shared routed command, SetFocus, owned by this class.
 */
using System.Windows.Input;

namespace Sollavo.Taxes.UI
{
    public static class Commands
    {
        public static readonly ICommand SetFocus = new RoutedCommand("SetFocus", typeof(Commands));
    }
}
