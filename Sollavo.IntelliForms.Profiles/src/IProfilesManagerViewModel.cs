using System;
using System.Threading.Tasks;
using Sollavo.Core;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Profiles.UI;

namespace Sollavo.IntelliForms.Profiles
{
    /// <summary>
    /// Host for the profile manager plugins; plugins resolve it to reach the selected tab,
    /// repository and change notifications.
    /// </summary>
    public interface IProfilesManagerViewModel : IPluginHost, IDisposable
    {
        TabItemViewModel SelectedProfileTab { get; set; }

        /// <summary>
        /// Changes to profiles and their place holders will be tracked in the repository.
        /// </summary>
        IFormRepository ProfileRepository { get; }

        /// <summary>
        /// Fires when the selection changes; consumers use it to re-evaluate command availability,
        /// as the selected item raises no notification itself.
        /// </summary>
        IObservable<TabItemViewModel> SelectedProfileChanged { get; }
        IObservable<IFormDescriptor> ProfileDoubleClicked { get; }

        /// <summary>
        /// Attempts to load the profile form with the specified name.
        /// Users will be notified of any errors loading the form.
        /// </summary>
        /// <returns>True if the profile forms were updated. False if there was an issue updating the profile forms and users should try again.</returns>
        Task<bool> TryUpdateProfileFormsAsync(string newProfileFormName);
    }
}
