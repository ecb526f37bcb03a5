using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Sollavo.IntelliForms.BaseModels.Interfaces;

namespace Sollavo.IntelliForms
{
    /// <summary>
    /// The program's main window over the top-level region manager: the managers as tabs, and the
    /// selected manager's menu, toolbar, plugin regions and input bindings.
    /// </summary>
    public partial class ShellWindow : Window
    {
        private readonly IDisposable _selection;

        public ShellWindow(ITopLevelRegionManager regionManager)
        {
            InitializeComponent();
            DataContext = regionManager;
            ApplyInputBindings(regionManager.SelectedManager);
            _selection = regionManager.SelectedManagerChanged.Subscribe(ApplyInputBindings);
            Closed += (sender, args) => _selection.Dispose();
            // Help with a web address (024's form instructions) opens it in the default browser; Help
            // with a keyword stays unhandled here, as 029's Help offers no call that shows one.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, (sender, args) => ProcessHelper.Start((string)args.Parameter),
                (sender, args) => args.CanExecute = Uri.TryCreate(args.Parameter as string, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)));
        }

        /// <summary>
        /// The window's key bindings are the selected manager's.
        /// </summary>
        private void ApplyInputBindings(ITopLevelManager manager)
        {
            InputBindings.Clear();
            if (manager?.InputBindings == null)
                return;

            foreach (InputBinding binding in manager.InputBindings)
            {
                InputBindings.Add(binding);
            }
        }
    }
}
