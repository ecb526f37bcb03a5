/*
 * Declares a contract for navigating between regions: a set of navigable regions is supplied
 * first, then keyboard input selects among them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Sollavo.Runtime.Controls.Primitives;

namespace Sollavo.Runtime.Controls.Services
{
    public interface INavigationServices
    {
        void SetNavigableRegions(IEnumerable<IRegion> regions);
        /// <summary>
        /// Takes the currently active region and the keyboard event, and returns a region.
        /// </summary>
        IRegion SelectItemForNavigation(IRegion activeItem, KeyboardEventArgs e);
    }
}
