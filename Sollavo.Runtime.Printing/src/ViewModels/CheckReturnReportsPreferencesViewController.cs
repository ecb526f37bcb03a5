/*
 * Holds eight boolean flags that say which check-return report options are hidden, for binding in
 * a preferences view. Each setter stores the value and raises PropertyChanged with the property's
 * name, so the view updates whenever a flag is assigned.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Sollavo.Runtime.Printing.ViewModels
{
    public class CheckReturnReportsPreferencesViewController : INotifyPropertyChanged
    {
        /// <summary>
        /// Each field backs the public property of the same name and starts as false, so every
        /// option is shown until a flag is set.
        /// </summary>
        private bool _isSkipReportsIfNoErrorsHidden;
        private bool _isReportErrorsHidden;
        private bool _isReportWarningsHidden;
        private bool _isReportInformationalHidden;
        private bool _isReportEfileHidden;
        private bool _isReportEstimatesHidden;
        private bool _isReportOverridesHidden;
        private bool _isReportFieldNotesHidden;

        public bool IsSkipReportsIfNoErrorsHidden
        {
            get => _isSkipReportsIfNoErrorsHidden;
            set
            {
                // No equality check is made, so assigning the same value still raises
                // PropertyChanged.
                _isSkipReportsIfNoErrorsHidden = value;
                OnPropertyChanged(nameof(IsSkipReportsIfNoErrorsHidden));
            }
        }

        public bool IsReportErrorsHidden
        {
            get => _isReportErrorsHidden;
            set
            {
                _isReportErrorsHidden = value;
                OnPropertyChanged(nameof(IsReportErrorsHidden));
            }
        }

        public bool IsReportWarningsHidden
        {
            get => _isReportWarningsHidden;
            set
            {
                _isReportWarningsHidden = value;
                OnPropertyChanged(nameof(IsReportWarningsHidden));
            }
        }

        public bool IsReportInformationalHidden
        {
            get => _isReportInformationalHidden;
            set
            {
                _isReportInformationalHidden = value;
                OnPropertyChanged(nameof(IsReportInformationalHidden));
            }
        }

        public bool IsReportEfileHidden
        {
            get => _isReportEfileHidden;
            set
            {
                _isReportEfileHidden = value;
                OnPropertyChanged(nameof(IsReportEfileHidden));
            }
        }

        public bool IsReportEstimatesHidden
        {
            get => _isReportEstimatesHidden;
            set
            {
                _isReportEstimatesHidden = value;
                OnPropertyChanged(nameof(IsReportEstimatesHidden));
            }
        }

        public bool IsReportOverridesHidden
        {
            get => _isReportOverridesHidden;
            set
            {
                _isReportOverridesHidden = value;
                OnPropertyChanged(nameof(IsReportOverridesHidden));
            }
        }

        public bool IsReportFieldNotesHidden
        {
            get => _isReportFieldNotesHidden;
            set
            {
                _isReportFieldNotesHidden = value;
                OnPropertyChanged(nameof(IsReportFieldNotesHidden));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the caller's name when no name is passed; the setters pass
        /// nameof explicitly, and the null-conditional call makes raising the event with no
        /// subscribers a no-op.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
