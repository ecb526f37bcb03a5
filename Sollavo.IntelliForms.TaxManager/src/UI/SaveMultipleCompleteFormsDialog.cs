/*
 * Lists the view model's forms as check boxes, each bound two-way to its own form's IsSelected, so
 * the user's choices are written straight into the view model. The Save, Don't Save and Cancel
 * buttons carry SaveCompleteFormResult tags. The ShowDialog here hides the base one: it blocks
 * until the dialog closes and then reads SelectedForms, which returns the checked forms only when
 * the chosen option is Save.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.TaxManager.UI
{
    /// <summary>
    /// Lists the forms marked complete that have changes, with a check box each; Save saves the
    /// checked ones, Don't Save closes without saving them, Cancel stops the save.
    /// </summary>
    public class SaveMultipleCompleteFormsDialog : StandardDialog
    {
        /// <summary>
        /// Kept so that ShowDialog can read the selection after the window has closed.
        /// </summary>
        private readonly SaveMultipleCompleteFormsViewModel _viewModel;

        public SaveMultipleCompleteFormsDialog(SaveMultipleCompleteFormsViewModel viewModel)
            : base(viewModel)
        {
            _viewModel = viewModel;
            Title = "Save Complete Forms";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var list = new StackPanel { Margin = new Thickness(0, 8, 0, 0) };
            foreach (var form in viewModel.Forms)
            {
                // A form named F1 in client folder C is captioned "F1 (C)". DataContext is set to
                // the form so that the IsSelected path resolves against that form and not against
                // the dialog's view model.
                var checkBox = new CheckBox { Content = $"{form.Name} ({form.ClientFolder})", DataContext = form, Margin = new Thickness(0, 2, 0, 2) };
                // The view model marks every form as selected, so all the boxes start checked.
                checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay });
                list.Children.Add(checkBox);
            }

            var saveButton = new Button { Content = "_Save", IsDefault = true, Tag = SaveCompleteFormResult.Save, MinWidth = 75, Margin = new Thickness(0, 0, 6, 0) };
            // This button has neither IsDefault nor IsCancel, so only a click chooses it. Enter
            // chooses Save and Esc chooses Cancel.
            var dontSaveButton = new Button { Content = "_Don't Save", Tag = SaveCompleteFormResult.DontSaveAndClose, MinWidth = 75, Margin = new Thickness(0, 0, 6, 0) };
            var cancelButton = new Button { Content = "_Cancel", IsCancel = true, Tag = SaveCompleteFormResult.Cancel, MinWidth = 75 };
            PrimaryButtons.Add(saveButton);
            PrimaryButtons.Add(dontSaveButton);
            PrimaryButtons.Add(cancelButton);

            var panel = new StackPanel { Margin = new Thickness(12), MaxWidth = 480 };
            panel.Children.Add(new TextBlock
            {
                Text = "The following forms are marked as complete. Saving them will remove the complete mark.\n\nSelect the forms to save:",
                TextWrapping = TextWrapping.Wrap
            });
            // A long list scrolls once it reaches 300 high instead of making the window taller.
            panel.Children.Add(new ScrollViewer { Content = list, MaxHeight = 300, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = panel;
        }

        /// <summary>
        /// Shows the dialog modally and gives the forms to save: the checked ones after Save, none
        /// otherwise.
        /// </summary>
        public new IEnumerable<SelectableForm> ShowDialog()
        {
            // The base result is ignored; the outcome is read from the view model.
            base.ShowDialog();
            // Returns an empty list, not null, for every outcome other than Save.
            return _viewModel.SelectedForms;
        }
    }
}
