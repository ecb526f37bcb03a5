/*
 * Exposes application-wide Prism commands as public static fields, each created with an empty
 * action, so executing any of them does nothing. The fields are not readonly, so any code can
 * assign a different command to them at any time.
 */
using System.Windows;
using Prism.Commands;

namespace Sollavo.Taxes
{
    public static class DelegateCommands
    {
        public static DelegateCommand<object> ShowPreferences = new DelegateCommand<object>(a => { });
        public static DelegateCommand<object> ShowAbout = new DelegateCommand<object>(a => { });
        public static DelegateCommand<object> ShowSendReturnToCustomerService = new DelegateCommand<object>(a => { });
        public static DelegateCommand<object> ShowSendEfileLogToCustomerService = new DelegateCommand<object>(a => { });
        public static DelegateCommand<object> ResetHiddenDialogs = new DelegateCommand<object>(a => { }); 
        public static DelegateCommand<object> LaunchActivationDialog = new DelegateCommand<object>(a => { });
        public static DelegateCommand<object> RefreshAppConfigurationsCommand = new DelegateCommand<object>(a => { });
        public static DelegateCommand<object> ShowNotificationsCommand = new DelegateCommand<object>(a => { });
    }
}
