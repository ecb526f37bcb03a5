using System;
using System.ComponentModel;
using System.Windows;
using ELDETEC.Integrations.ResearchAndLearning;
using ELDETEC.Integrations.ResearchAndLearning.Windows;
using Sollavo.Core.Model;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.IntelliConnect.UI
{
    /// <summary>
    /// Tells the user why a research link could not be opened: the service could not be reached,
    /// or the account was refused. Each message asks whether to open the Tax Research login
    /// preferences; No cancels the view model's opening of the settings. The messages belong to
    /// the given owner or, without one, to the research dialog from the factory (a window that
    /// is not shown is not used as owner).
    /// </summary>
    public class ResearchAndLearningView
    {
        private const string Caption = "Tax Research";
        private const string SettingsQuestion = "\n\nDo you want to review your Tax Research login settings?";

        private readonly Window _owner;
        private readonly Func<Window> _dialogFactory;

        public ResearchAndLearningView(ResearchAndLearningViewModel viewModel, Window owner, Func<Window> dialogFactory)
        {
            _owner = owner;
            _dialogFactory = dialogFactory;
            viewModel.ConfigureMessage += OnConfigureMessage;
            viewModel.AccountError += OnAccountError;
        }

        private void OnConfigureMessage(object sender, CancelEventArgs e)
        {
            e.Cancel = !AskForSettings("Tax Research cannot be reached. Check your Internet connection and the firewall proxy settings.");
        }

        private void OnAccountError(object sender, CancelEventArgs<ResearchStatus> e)
        {
            e.Cancel = !AskForSettings(GetAccountMessage(e.Item));
        }

        private static string GetAccountMessage(ResearchStatus status)
        {
            switch (status)
            {
                case ResearchStatus.NotConfigured:
                    return "No Tax Research username and password are set.";
                case ResearchStatus.CredentialsError:
                case ResearchStatus.InvalidWbid:
                case ResearchStatus.InvalidSid:
                    return "Tax Research did not accept your username and password. Has your Tax Research password changed recently?";
                case ResearchStatus.TppSubscriptionRequired:
                    return "Your Tax Research subscription does not include this content.";
                default:
                    return "Tax Research could not sign you in (" + status + ").";
            }
        }

        private bool AskForSettings(string message)
        {
            var owner = _owner ?? _dialogFactory?.Invoke();
            return SimpleMessage.ShowDialog(owner, Caption, message + SettingsQuestion, SollavoDialogIcons.Warning, MessageBoxButton.YesNo)
                   == MessageBoxResult.Yes;
        }
    }
}
