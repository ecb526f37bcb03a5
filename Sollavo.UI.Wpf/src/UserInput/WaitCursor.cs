using System.Windows.Input;

namespace Sollavo.UI.Wpf.UserInput
{
    // Represents a wait cursor that overrides the application cursor as long as it's shown
    public class WaitCursor : OverrideCursor
    {
        /// <summary>
        /// Use in a using block so the previous cursor comes back on dispose.
        /// </summary>
        public WaitCursor() : base(Cursors.Wait) { }
    }
}
