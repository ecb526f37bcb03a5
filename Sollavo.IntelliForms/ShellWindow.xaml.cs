using System;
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
