/*
 * Hosts the Client Forms manager with its view model as data context. Each plugin control binding
 * is hooked to the control it names, so that control's routed event runs the binding's command.
 * Bindings added to the view model after construction are hooked as they arrive. The view gives
 * the top-level host the view model's input bindings. The in-place name box focuses and selects
 * its text when shown, and ends the client's edit on Enter or when it loses focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.ClientForms;

namespace Sollavo.Intelliforms.ClientForms.UI
{
    /// <summary>
    /// The Client Forms manager: the clients, searched by name, and the selected client's forms
    /// with their marks. Its input bindings are the key bindings the plugins added to the view
    /// model; the control bindings are joined to the named controls here (the open plugin binds
    /// the double click of "ClientFormsList").
    /// </summary>
    public partial class ClientFormsManagerView : UserControl, ITopLevelManager
    {
        public ClientFormsManagerView(ClientFormsManagerViewModel viewModel)
        {
            ViewModel = viewModel;
            DataContext = viewModel;
            // ViewModel and DataContext are set before InitializeComponent so the XAML bindings
            // find the view model as soon as they are created.
            InitializeComponent();

            foreach (var binding in viewModel.ControlBindings)
                JoinControlBinding(binding);
            // Only NewItems is read, so bindings added after construction are hooked as the
            // collection reports them.
            viewModel.ControlBindings.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                    foreach (PluginControlBinding binding in e.NewItems)
                        JoinControlBinding(binding);
            };
        }

        public ClientFormsManagerViewModel ViewModel { get; private set; }

        #region ITopLevelManager

        public string PreferenceTitle => ViewModel.Title;

        ITopLevelManagerViewModel ITopLevelManager.ViewModel => ViewModel;

        /// <summary>
        /// Read from the view model's CreateInputBindings on each access, not cached here.
        /// </summary>
        IEnumerable<InputBinding> ITopLevelManager.InputBindings => ViewModel.CreateInputBindings();

        #endregion

        private void JoinControlBinding(PluginControlBinding binding)
        {
            // A binding that names no control of this view, or a control that is not a UIElement,
            // is skipped without error.
            var control = FindName(binding.Control) as UIElement;
            if (control == null)
                return;

            control.AddHandler(binding.RoutedEvent, new RoutedEventHandler((sender, e) =>
            {
                // CanExecute is checked with the same parameter on every event, so a disabled
                // command does not run.
                if (binding.Command.CanExecute(binding.CommandParameter))
                    binding.Command.Execute(binding.CommandParameter);
            }));
        }

        private void OnEditBoxVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var box = (TextBox)sender;
            // Focusing and selecting all when the box appears lets the first keystroke replace the
            // whole name.
            if (box.IsVisible)
            {
                box.Focus();
                box.SelectAll();
            }
        }

        private async void OnEditBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
                return;

            // Enter is marked handled so it does not reach other handlers.
            e.Handled = true;
            var client = ((FrameworkElement)sender).DataContext as EditableClient;
            if (client != null)
                await client.EndEdit();
        }

        private async void OnEditBoxLostFocus(object sender, RoutedEventArgs e)
        {
            var client = ((FrameworkElement)sender).DataContext as EditableClient;
            // The IsEditing check skips a client whose edit has already ended, for example after
            // Enter, when the box can also lose focus.
            if (client != null && client.IsEditing)
                await client.EndEdit();
        }
    }
}
