namespace Sollavo.UI.Wpf.UI
{
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// This interface provides an interface to access the monitor information on the system.
    /// </summary>
    public interface IScreenProvider
    {
        /// <summary>
        /// This method get the primary monitor as Rectangle.
        /// </summary>
        /// <returns>The primary monitor.</returns>
        Rectangle GetPrimary();

        /// <summary>
        /// This method gets the list of monitors on the system.
        /// </summary>
        /// <returns>The list of monitors</returns>
        IEnumerable<Rectangle> GetAll();
    }
}
