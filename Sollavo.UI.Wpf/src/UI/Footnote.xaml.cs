using System.Windows;

namespace Sollavo.UI.Wpf.UI
{
    /// <summary>
    /// This enumeration defines the display style for the footnote.
    /// </summary>
    public enum FootnoteType
    {
        /// <summary>
        /// The information type
        /// </summary>
        Information,

        /// <summary>
        /// The warning type
        /// </summary>
        Warning
    }
}
