using System.ComponentModel;
using System.Linq;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports.Models
{
    /// <summary>
    /// One imported profile row in the review dialog: its data, whether a profile of that name
    /// exists already ("Yes" or empty), and the user's choice of what to import it as.
    /// </summary>
    public class ProfileModel : INotifyPropertyChanged
    {
        private bool _isIndividual;
        private bool _isBusiness;
        private bool _isPreparer;

        public ProfileModel(IMetadata profileData, string profileExists)
        {
            ProfileData = profileData;
            ProfileExists = profileExists;
        }

        public IMetadata ProfileData { get; private set; }

        public string ProfileExists { get; private set; }

        /// <summary>
        /// A row is valid when every column marked required holds a value.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return ProfileData
                    .Select(kvp => new { kvp.Value, Info = kvp.Key.GetProfileImportInfo() })
                    .Where(p => p.Info != null && p.Info.Required)
                    .All(p => !string.IsNullOrWhiteSpace(p.Value as string));
            }
        }

        public bool IsIndividual
        {
            get { return _isIndividual; }
            set
            {
                _isIndividual = value;
                OnPropertyChanged("IsIndividual");
            }
        }

        public bool IsBusiness
        {
            get { return _isBusiness; }
            set
            {
                _isBusiness = value;
                OnPropertyChanged("IsBusiness");
            }
        }

        public bool IsPreparer
        {
            get { return _isPreparer; }
            set
            {
                _isPreparer = value;
                OnPropertyChanged("IsPreparer");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
