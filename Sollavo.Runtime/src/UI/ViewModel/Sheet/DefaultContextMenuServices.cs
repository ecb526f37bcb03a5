using System.Collections.Generic;
using System.Windows.Input;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// If a provider of services supplies a null <see cref="IContextMenuServices"/> then this one will act as a fallback so that clients
    /// of the <see cref="SheetViewModel"/> can display a context menu with these items.
    /// </summary>
    public class DefaultContextMenuServices : IContextMenuServices
    {
        /// <summary>
        /// Static items are shared by every menu, so changing one changes it everywhere.
        /// </summary>
        public static readonly ContextMenuItem Cut = new ContextMenuItem
        {
            Text = "Cut",
            Command = ApplicationCommands.Cut
        };

        public static readonly ContextMenuItem Copy = new ContextMenuItem
        {
            Text = "Copy",
            Command = ApplicationCommands.Copy
        };

        public static readonly ContextMenuItem Paste = new ContextMenuItem
        {
            Text = "Paste",
            Command = ApplicationCommands.Paste
        };

        /// <summary>
        /// Always these three items in this order, whatever the cell.
        /// </summary>
        public IEnumerable<ContextMenuItem> GetMenuContent(ICell cell)
        {
            yield return Cut;
            yield return Copy;
            yield return Paste;
        }
    }
}
