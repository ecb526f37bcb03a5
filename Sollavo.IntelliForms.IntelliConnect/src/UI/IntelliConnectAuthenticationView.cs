/*
 * Shows the user the outcome of sign-in attempts, listening to the authentication service from
 * construction until disposal. A successful change lists the authorized forms by description and,
 * if state publications are included, opens a modal state-selection dialog. A failure shows a
 * warning that can open a knowledge-base article.
 */
using Sollavo.Core.Authorization;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.BlankForms.Authorization;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.UI.Wpf.UI;
using System;
using System.Windows;

namespace Sollavo.IntelliForms.IntelliConnect.UI
{
    public class IntelliConnectAuthenticationView : IDisposable
    {
        private readonly IAuthentication _authentication;
        private readonly PubLookup _pubLookup;

        public IntelliConnectAuthenticationView(IAuthentication authentication, PubLookup pubLookup)
        {
            _authentication = authentication;
            _pubLookup = pubLookup;
            _authentication.AuthenticationFailed += AuthenticationFailed;
            _authentication.AuthenticationChanged += AuthenticationChanged;
        }

        private void AuthenticationChanged(object sender, AuthenticationEventArgs e)
        {
            // Each product is looked up in the product table by its string form, and products
            // without a row are left out without notice.
            var pubs = _authentication.Products;
            var message = "The following forms are available:\n";
            foreach (var p in pubs)
            {
                var pubRow = _pubLookup.Lookup(p.ToString());
                if (pubRow == null)
                {
                    continue;
                }
                //temp workaround 
                if (pubRow.ProgramDescription.Contains(" TPP ") || pubRow.ProgramDescription.Contains("10 State"))
                    continue;
                // Descriptions containing " TPP " or "10 State" never reach this line. With two
                // listed products the message is the header, a blank line, then one description
                // per line.
                message += "\n" + pubRow.ProgramDescription;
            }
            SimpleMessageBox.Show(message, "Authorized", SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Warning);
            // The state dialog is modal and owned by the application's main window.
            if (_authentication.HasStatePubs)
            {
                var vm = new SelectStatesViewModel(_authentication);
                var dlg = new SelectStatesDialog(vm)
                {
                    Owner = Application.Current.MainWindow
                };
                dlg.ShowDialog();
            }
        }

        private void AuthenticationFailed(object sender, AuthenticationEventArgs e)
        {
            var result = SimpleMessageBox.Show("Authentication cannot be performed.\n\nPlease enter a valid Tax Research username and password.\n\nHas your Tax Research password changed recently?\n\nFor additional information, click the KB button to access our knowledge base.\n\n", "Internet Login", SimpleMessageBox.SimpleMessageBoxButtons.OK | SimpleMessageBox.SimpleMessageBoxButtons.Kb, SimpleMessageBox.SimpleMessageBoxIcon.Warning);
            // Only the KB button opens the article; OK just closes the box.
            if (result == SimpleMessageBox.SimpleMessageBoxResult.Kb)
            {
                System.Diagnostics.ProcessHelper.Start("https://support.example/answerdoc.aspx?id=rp5605");
            }
        }

        /// <summary>
        /// Both handlers must be unhooked here. Otherwise the service keeps this view reachable and
        /// it keeps showing messages.
        /// </summary>
        public void Dispose()
        {
            _authentication.AuthenticationFailed -= AuthenticationFailed;
            _authentication.AuthenticationChanged -= AuthenticationChanged;
        }
    }
}
