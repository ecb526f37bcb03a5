/*
 * Uses the Try pattern: it returns whether a drawer was chosen for the new name among the existing
 * ones, handing that drawer back through drawer.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System.Collections.Generic;
    using System.Windows;

    public interface ISelectDrawerPresenter
    {
        bool TrySelectDrawer(string newDrawerName, IEnumerable<DrawerInfo> existingDrawers, out DrawerInfo drawer);
    }
}
