using System.Windows;

namespace Sollavo.Runtime.UI.Views
{
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// This was added to assist with memory cycles detected by dotMemory.
        /// Clearing the bindings will help to reduce the number of gen 2 objects after closing a returnEdit document.
        /// WPF inputBindings are a source for frozen gen 2 objects that I could not track down.
        /// </summary>
        public static void ClearBindings(this FrameworkElement frameworkElement)
        {
            frameworkElement.InputBindings.Clear();
            frameworkElement.CommandBindings.Clear();
            frameworkElement.DataContext = null;
        }
    }
}
