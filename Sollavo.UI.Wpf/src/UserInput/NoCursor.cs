using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace Sollavo.UI.Wpf.UserInput
{
    // Represents a "no entry" cursor that overrides the application cursor as long as it's shown
    public class NoCursor : OverrideCursor
    {
        /// <summary>
        /// Use in a using block so the previous cursor comes back on dispose.
        /// </summary>
        public NoCursor() : base(Cursors.No) { }
    }
}
