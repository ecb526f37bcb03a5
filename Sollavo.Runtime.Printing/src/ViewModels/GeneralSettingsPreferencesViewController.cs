/*
 * Holds nine flags, each saying whether a general print setting is hidden in a preferences view,
 * and raises PropertyChanged whenever one is assigned. Every setter stores the value and then
 * notifies with its own property name, even when the value has not changed. The constructor seeds
 * only the SSN-organizer flag from the application's stored settings. The other eight flags start
 * as false.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Sollavo.Runtime.Printing.ViewModels
{
    public class GeneralSettingsPreferencesViewController : INotifyPropertyChanged
    {
        private bool _isPrintWithoutZeroHidden;
        private bool _isPrintWatermarkOnClientCopyHidden;
        private bool _isMaskSensitiveInformationOnClientCopyHidden;
        private bool _isSuppressSsnWhenPrintingOrganizerHidden;
        private bool _isPrintSeparatorHidden;
        private bool _isAutomaticallyClosePrintManagerHidden;
        private bool _isRememberPrintManagerSelectionsHidden;
        private bool _isAutoClosePrintProgressHidden;
        private bool _isAddPdfBookmarksHidden;

        public GeneralSettingsPreferencesViewController()
        {
            // The setting is read only once, when the object is built, so later changes to it are
            // not picked up. This assignment goes through the setter, but no handler can be
            // attached yet, so the notification reaches no one.
            IsSuppressSsnWhenPrintingOrganizerHidden = Properties.Settings.Default.HideReferenceToOrganizer;
        }

        public bool IsPrintWithoutZeroHidden
        {
            get => _isPrintWithoutZeroHidden;
            set
            {
                // No equality check is made, so assigning the current value still notifies
                // bindings.
                _isPrintWithoutZeroHidden = value;
                // The name is passed as a literal rather than filled in by CallerMemberName, so it
                // must match the property name exactly. If the property is renamed without
                // updating the literal, listeners for the new name get no notification. The same
                // applies to every setter below.
                OnPropertyChanged("IsPrintWithoutZeroHidden");
            }
        }

        public bool IsPrintWatermarkOnClientCopyHidden
        {
            get => _isPrintWatermarkOnClientCopyHidden;
            set
            {
                _isPrintWatermarkOnClientCopyHidden = value;
                OnPropertyChanged("IsPrintWatermarkOnClientCopyHidden");
            }
        }

        public bool IsMaskSensitiveInformationOnClientCopyHidden
        {
            get => _isMaskSensitiveInformationOnClientCopyHidden;
            set
            {
                _isMaskSensitiveInformationOnClientCopyHidden = value;
                OnPropertyChanged("IsMaskSensitiveInformationOnClientCopyHidden");
            }
        }

        public bool IsSuppressSsnWhenPrintingOrganizerHidden
        {
            get => _isSuppressSsnWhenPrintingOrganizerHidden;
            set
            {
                _isSuppressSsnWhenPrintingOrganizerHidden = value;
                // This flag is the only one written during construction, and it can be overwritten
                // later like the others.
                OnPropertyChanged("IsSuppressSsnWhenPrintingOrganizerHidden");
            }
        }

        public bool IsPrintSeparatorHidden
        {
            get => _isPrintSeparatorHidden;
            set
            {
                _isPrintSeparatorHidden = value;
                OnPropertyChanged("IsPrintSeparatorHidden");
            }
        }

        public bool IsAutomaticallyClosePrintManagerHidden
        {
            get => _isAutomaticallyClosePrintManagerHidden;
            set
            {
                _isAutomaticallyClosePrintManagerHidden = value;
                OnPropertyChanged("IsAutomaticallyClosePrintManagerHidden");
            }
        }

        public bool IsRememberPrintManagerSelectionsHidden
        {
            get => _isRememberPrintManagerSelectionsHidden;
            set
            {
                _isRememberPrintManagerSelectionsHidden = value;
                OnPropertyChanged("IsRememberPrintManagerSelectionsHidden");
            }
        }

        public bool IsAutoClosePrintProgressHidden
        {
            get => _isAutoClosePrintProgressHidden;
            set
            {
                _isAutoClosePrintProgressHidden = value;
                OnPropertyChanged("IsAutoClosePrintProgressHidden");
            }
        }

        public bool IsAddPdfBookmarksHidden
        {
            get => _isAddPdfBookmarksHidden;
            set
            {
                _isAddPdfBookmarksHidden = value;
                OnPropertyChanged("IsAddPdfBookmarksHidden");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When no name is passed, CallerMemberName fills in the name of the calling member. The
        /// method is virtual, so a subclass can add work around each notification.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call does nothing when no handler is attached. A new event-args
            // object is created on each call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
