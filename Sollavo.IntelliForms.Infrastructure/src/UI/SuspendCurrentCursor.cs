using Sollavo.UI.Wpf.UserInput;

namespace Sollavo.IntelliForms.Infrastructure.UI
{
    /// <summary>
    /// Takes away the application's override cursor (a wait cursor, say) while a message or dialog
    /// is shown, and gives it back when disposed.
    /// </summary>
    public class SuspendCurrentCursor : OverrideCursor
    {
        public SuspendCurrentCursor() : base(null)
        {
        }
    }
}
