namespace Sollavo.IntelliForms.BaseModels.Interfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This supports co-existing managers on different named regions but competing for the same space,
    /// such as shell.menu, competing for the menu in the shell.
    /// </summary>
    public interface ITopLevelRegionManager
    {
        /// <summary>
        /// Settable directly. SelectedManagerChanged publishes each newly selected manager.
        /// </summary>
        ITopLevelManager SelectedManager { get; set; }

        IObservable<ITopLevelManager> SelectedManagerChanged { get; }
        IEnumerable<ITopLevelManager> Managers { get; }
        void AddManager(ITopLevelManager manager);
        /// <summary>
        /// Returns a bool, unlike AddManager.
        /// </summary>
        bool RemoveManager(ITopLevelManager manager);
        void SelectDefaultManager();
    }
}
