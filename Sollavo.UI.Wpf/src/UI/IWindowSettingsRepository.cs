namespace Sollavo.UI.Wpf.UI
{
    using Sollavo.Core;

    /// <summary>
    /// Defines the interface for a repository of Window Settings
    /// </summary>
    public interface IWindowSettingsRepository
    {
        /// <summary>
        /// Attempt to find the Window Settings <paramref name="name"/>
        /// Returns whether a match was found and the values for left, top, width and height
        /// </summary>
        /// <param name="name">Name of the Window</param>
        /// <returns>Whether the item has been found along with the window settings</returns>
        Optional<WindowApplicationSettings> Get(string name);

        /// <summary>
        /// Store the Window Settings for <paramref name="name"/>
        /// </summary>
        /// <param name="name">Name of the Window</param>
        /// <param name="settings">Window settings like dimensions and positions</param>
        void Set(string name, WindowApplicationSettings settings);
    }
}
