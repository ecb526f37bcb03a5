using System.Windows;
using Prism.Commands;
using Sollavo.Taxes.Services;
using Sollavo.Taxes.Data.CodeTables;
using Sollavo.Taxes.LicenseVersions.Models;
using Sollavo.Runtime.InteropServices;
using Sollavo.Taxes.Api;
using Sollavo.Taxes.Data;
using Sollavo.Taxes.Dialogs;
using Sollavo.Taxes.LicenseVersions;
using Sollavo.Taxes.LicenseVersions.Data;
using Sollavo.Taxes.Licensing;
using Sollavo.Taxes.Security;
using Sollavo.Taxes.Services;
using Sollavo.Taxes.ViewModels;
using Sollavo.Taxes.Views.CustomerSupportViews;

namespace Sollavo.Taxes
{
    /// <summary>
    /// Shared command instances that views can bind to statically. Each starts with an empty
    /// handler, so executing one does nothing until code elsewhere assigns a different command to
    /// the field.
    /// </summary>
    public static class DelegateCommands
    {
        /// <summary>
        /// These are public mutable fields, so replacing one after a view has bound to it does not
        /// update that binding.
        /// </summary>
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
