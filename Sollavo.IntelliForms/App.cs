using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Prism.Events;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BlankForms;
using Sollavo.IntelliForms.BlankForms.UI;
using Sollavo.IntelliForms.ClientForms;
using Sollavo.IntelliForms.Profiles;
using Sollavo.IntelliForms.Profiles.UI;
using Sollavo.Intelliforms.ClientForms.UI;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf.UI;
using Unity;

namespace Sollavo.IntelliForms
{
    /// <summary>
    /// The desktop program: composes the parts, shows the shell window with the managers, then runs
    /// the start-up listeners; the closing and closed listeners run as the window closes.
    /// </summary>
    public class App : Application
    {
        private IntelliFormsComposition _composition;
        private bool _closingListenersRunning;
        private bool _closingListenersRan;

        [STAThread]
        public static void Main()
        {
            var app = new App { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            app.Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            _composition = new IntelliFormsComposition();
            // The messages that the sheets' edit control (026's RichEditViewModel, "Data Entry
            // Prevented") publishes on the program's aggregator, shown on the UI thread.
            _composition.Unity.Resolve<IEventAggregator>().GetEvent<DisplaySimpleMessageEvent>().Subscribe(m =>
                SimpleMessage.ShowDialog(Current.GetCurrentActiveWindow(), m.Caption, m.Message,
                    ((MessageBoxImage)Enum.Parse(typeof(MessageBoxImage), m.MessageType)).ToSollavoIcon(),
                    new Button { Content = m.Content, IsCancel = m.IsCancel, IsDefault = m.IsDefault }),
                ThreadOption.UIThread, true);
            var regionManager = _composition.Unity.Resolve<ITopLevelRegionManager>();

            var shell = new ShellWindow(regionManager);
            MainWindow = shell;
            shell.Closing += OnShellClosing;
            shell.Closed += OnShellClosed;

            foreach (var manager in CreateManagers())
            {
                regionManager.AddManager(manager);
            }
            regionManager.SelectDefaultManager();

            shell.ContentRendered += OnShellShown;
            shell.Show();
        }

        /// <summary>
        /// The managers, the default one first: Client Forms (013), Blank Forms (012) and Profiles
        /// (021). Each is the view (an ITopLevelManager) over the manager view model that its part
        /// exports to MEF, resolved through _composition.Unity. The Tax Manager (023) adds one view
        /// per open client itself, through TaxManagerOpener.
        /// </summary>
        private IEnumerable<ITopLevelManager> CreateManagers()
        {
            yield return new ClientFormsManagerView(_composition.Unity.Resolve<ClientFormsManagerViewModel>());
            yield return new BlankFormsManagerView(_composition.Unity.Resolve<BlankFormsManagerViewModel>());
            yield return new ProfilesManagerView(_composition.Unity.Resolve<ProfilesManagerViewModel>());
        }

        private async void OnShellShown(object sender, EventArgs e)
        {
            ((Window)sender).ContentRendered -= OnShellShown;
            await _composition.RunStartupListenersAsync();
        }

        /// <summary>
        /// The first close waits for the closing listeners (they may save and close the open
        /// clients), then closes the window again. When one cancels, the window stays open and a
        /// later close asks again.
        /// </summary>
        private async void OnShellClosing(object sender, CancelEventArgs e)
        {
            if (_closingListenersRan)
                return;

            e.Cancel = true;
            if (_closingListenersRunning)
                return;

            _closingListenersRunning = true;
            try
            {
                await _composition.RunClosingListenersAsync();
            }
            catch (OperationCanceledException)
            {
                _closingListenersRunning = false;
                return;
            }
            _closingListenersRan = true;
            var shell = (Window)sender;
            shell.Dispatcher.BeginInvoke(new Action(shell.Close));
        }

        private async void OnShellClosed(object sender, EventArgs e)
        {
            await _composition.RunClosedListenersAsync();
            _composition.Dispose();
            Shutdown();
        }
    }
}
