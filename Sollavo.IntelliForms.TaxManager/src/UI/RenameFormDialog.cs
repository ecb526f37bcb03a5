using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.TaxManager.UI
{
    /// <summary>
    /// Asks for a new name of the current form tab. Rename closes it with
    /// <see cref="RenameFormResult.Rename"/>, Cancel with <see cref="RenameFormResult.Cancel"/>.
    /// </summary>
    public class RenameFormDialog : StandardDialog
    {
        public RenameFormDialog(RenameFormDialogViewModel viewModel)
            : base(viewModel)
        {
            Title = "Rename Form Tab";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var nameBox = new TextBox { Width = 260, Margin = new Thickness(0, 4, 0, 8) };
            // The name is written to the view model as it is typed, so it is there when a button
            // closes the dialog.
            nameBox.SetBinding(TextBox.TextProperty, new Binding("TabName") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            var renameButton = new Button { Content = "_Rename", IsDefault = true, Tag = RenameFormResult.Rename, MinWidth = 75, Margin = new Thickness(0, 0, 6, 0) };
            var cancelButton = new Button { Content = "_Cancel", IsCancel = true, Tag = RenameFormResult.Cancel, MinWidth = 75 };
            PrimaryButtons.Add(renameButton);
            PrimaryButtons.Add(cancelButton);

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new Label { Content = "_Tab name:", Target = nameBox, Padding = new Thickness(0) });
            panel.Children.Add(nameBox);
            Content = panel;

            Loaded += (s, e) =>
            {
                nameBox.Focus();
                nameBox.SelectAll();
            };
        }
    }
}
