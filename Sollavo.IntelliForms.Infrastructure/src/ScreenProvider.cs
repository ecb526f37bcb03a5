/*
 * Reports screen working areas, which exclude taskbars and docked toolbars: one rectangle per
 * connected screen from GetAll, and the primary screen's area from GetPrimary.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.Infrastructure
{
  [Export(typeof(IScreenProvider))]
  public class ScreenProvider : IScreenProvider
  {
    public IEnumerable<Rectangle> GetAll() => Screen.AllScreens.Select(s => new Rectangle(s.WorkingArea.Left, s.WorkingArea.Top, s.WorkingArea.Width, s.WorkingArea.Height));
    public Rectangle GetPrimary() => Screen.PrimaryScreen.WorkingArea;
  }
}
