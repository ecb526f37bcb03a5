/*
 * Startup listener that tries to authenticate when the application starts and shows the
 * unable-to-access dialog if the user is still unauthenticated afterwards. The authentication step
 * is a public settable delegate. By default it keeps the active window disabled and shows a wait
 * cursor while the authentication call runs, and both are restored when it completes.
 */
namespace Sollavo.IntelliForms.BlankForms
{
    using System;
    using System.Threading.Tasks;
    using System.ComponentModel.Composition;
    using BaseModels.Utils;
    using Infrastructure.Interfaces;
    using Infrastructure.Interfaces.Processors;
    using Interfaces;
    using Sollavo.UI.Wpf.UserInput;

    [Export(typeof(IApplicationStartupListener))]
    [ExportMetadata("order", -1)]
    public class UnableToAccessBlankFormsOnApplicationStartup : IApplicationStartupListener
    {
        private readonly IAuthentication _authentication;
        private readonly IUnableAccessBlankFormsDialogPresenter _unableAccessBlankFormsDialogPresenter;

        /// <summary>
        /// Defaults to OnAuthenticateAsync. Because the property is settable, callers can replace
        /// the step that OnApplicationStartup awaits.
        /// </summary>
        public Func<Task> AuthenticateAsync { get; set; }

        [ImportingConstructor]
        public UnableToAccessBlankFormsOnApplicationStartup(IAuthentication authentication,
            IUnableAccessBlankFormsDialogPresenter unableAccessBlankFormsDialogPresenter)
        {
            _authentication = authentication;
            _unableAccessBlankFormsDialogPresenter = unableAccessBlankFormsDialogPresenter;
            AuthenticateAsync = OnAuthenticateAsync;
        }
        
        public async Task OnApplicationStartup()
        {
            await AuthenticateAsync();

            // Checked only after the attempt has been awaited, so the state reflects its outcome.
            if (!_authentication.IsAuthenticated)
            {
                _unableAccessBlankFormsDialogPresenter.ShowDialog();
            }
        }

        private async Task OnAuthenticateAsync()
        {
            // Both using scopes end when the awaited call finishes or throws, so the window and
            // cursor are restored either way.
            using (new DisableActiveWindow())
            using (new WaitCursor())
            {
                await _authentication.AuthenticateAsync();
            }
        }
    }
}
