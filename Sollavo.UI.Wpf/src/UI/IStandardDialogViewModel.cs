using System.Diagnostics.CodeAnalysis;
using Sollavo.Core.Metadata;

namespace Sollavo.UI.Wpf.UI
{
    /// <summary>
    /// This interface defines the methods that a StandardDialog Window's ViewModel implements.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "This is being used as a type and not an object")]
    public interface IStandardDialogViewModel
    {
        /// <summary>
        /// Holds whichever option the user picked in the dialog; the type is object so any option
        /// kind fits.
        /// </summary>
        object SelectedOption { get; set; }

        /// <summary>
        /// Metadata key the dialog uses for its disable setting.
        /// </summary>
        MetadataKey DialogDisableKey { get; set; }
    }
}
