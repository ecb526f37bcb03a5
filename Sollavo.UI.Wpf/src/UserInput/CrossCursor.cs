using System.Windows.Input;

namespace Sollavo.UI.Wpf.UserInput
{
    // Represents a cross cursor that overrides the application cursor as long as it's shown
    public class CrossCursor : OverrideCursor
    {
        /// <summary>
        /// Use in a using block so the previous cursor comes back on dispose.
        /// </summary>
        public CrossCursor() : base(Cursors.Cross) { }
    }
}
