/*
 * Exposes the protected BringIndexIntoView so other code can scroll the item at a given index into
 * view.
 */
namespace Sollavo.Runtime.Printing.UI.Controls
{
  using System.Windows.Controls;

  public class TreeViewVirtualizingStackPanel : VirtualizingStackPanel
  {
    public void BringIntoView(int index)
    {
      this.BringIndexIntoView(index);
    }
  }
}
