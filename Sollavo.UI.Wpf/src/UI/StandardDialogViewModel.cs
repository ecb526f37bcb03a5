using Sollavo.Core.Metadata;
using Sollavo.Core.Model;

namespace Sollavo.UI.Wpf.UI
{
    /// <summary>
    /// The base structure of a modal dialog - things are hosted in a standard frame that can incorporate standard buttons
    /// </summary>
    public class StandardDialogViewModel : ViewModelBase, IStandardDialogViewModel
    {
        /// <summary>
        /// The outcome of this dialog - this is set by the default handler for buttons that are "standard" buttons - i.e. click
        /// on one of the primary or secondary buttons and this is set for you automatically - obviously if you customize buttons
        /// then you need to handle this by whatever means
        /// </summary>
        public object SelectedOption { get; set; }

        /// <summary>
        /// If not-null, shows the disable-this-dialog option
        /// </summary>
        public MetadataKey DialogDisableKey { get; set; }
    }

    /// <summary>
    /// Typed view of SelectedOption. Both properties share one stored value.
    /// </summary>
    public class StandardDialogViewModel<T> : StandardDialogViewModel
    {
        /// <summary>
        /// An extension for SelectedOption that's typed
        /// </summary>
        public new T SelectedOption
        {
            // Throws InvalidCastException when the stored option, such as a button Tag, is not a
            // T. For a value-type T, a null option throws NullReferenceException.
            get { return (T) base.SelectedOption; }
            set { base.SelectedOption = value; }
        }
    }
}
