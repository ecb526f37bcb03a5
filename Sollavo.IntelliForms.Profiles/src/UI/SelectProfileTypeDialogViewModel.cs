using System.Collections.Generic;
using Sollavo.IntelliForms.Forms;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.Profiles.UI
{
    /// <summary>
    /// New Profile asks first for the profile's type: individual, business or preparer.
    /// </summary>
    public class SelectProfileTypeDialogViewModel : StandardDialogViewModel
    {
        private ProfileTypes _selectedProfileType;

        /// <summary>
        /// A new array is built on every read. Its order is the order in which the types are
        /// offered.
        /// </summary>
        public IEnumerable<ProfileTypes> AvailableProfileTypes => new[] { ProfileTypes.Individual, ProfileTypes.Business, ProfileTypes.Preparer };

        public ProfileTypes SelectedProfileType
        {
            get { return _selectedProfileType; }
            set
            {
                // The change is raised even when the value is unchanged.
                _selectedProfileType = value;
                OnPropertyChanged("SelectedProfileType");
            }
        }
    }
}
