using System.Windows.Forms;
using Sollavo.Core.Model;

namespace Sollavo.Taxes
{
    /// <summary>
    /// Holds a help target keyed by control. The navigator and keyword are not set by the
    /// constructor and keep their default values.
    /// </summary>
    public class HelpItem : ViewModelBase
    {
        /// <summary>
        /// Initializes a context help base on the parent control.
        /// </summary>
        public HelpItem(Control parent, string url)
        {
            Parent = parent;
            Url = url;
        }

        public Control Parent { get; set; }

        public string Url { get; set; }

        public HelpNavigator navigator { get; set; }

        public string Keyword { get; set; }
    }
}
