using System.Windows;
using System.Windows.Controls;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.TaxManager.UI
{
    /// <summary>
    /// Asks whether a form marked complete is saved (Save), left unsaved while the client closes
    /// (Don't Save) or the save is cancelled (Cancel); the button's tag becomes the view model's
    /// SelectedOption.
    /// </summary>
    public class SaveCompleteFormDialog : StandardDialog
    {
        public SaveCompleteFormDialog(SaveCompleteFormViewModel viewModel)
            : base(viewModel)
        {
            Title = "Save Complete Form";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var saveButton = new Button { Content = "_Save", IsDefault = true, Tag = SaveCompleteFormResult.Save, MinWidth = 75, Margin = new Thickness(0, 0, 6, 0) };
            var dontSaveButton = new Button { Content = "_Don't Save", Tag = SaveCompleteFormResult.DontSaveAndClose, MinWidth = 75, Margin = new Thickness(0, 0, 6, 0) };
            var cancelButton = new Button { Content = "_Cancel", IsCancel = true, Tag = SaveCompleteFormResult.Cancel, MinWidth = 75 };
            PrimaryButtons.Add(saveButton);
            PrimaryButtons.Add(dontSaveButton);
            PrimaryButtons.Add(cancelButton);

            var panel = new StackPanel { Margin = new Thickness(12), MaxWidth = 420 };
            panel.Children.Add(new TextBlock { Text = viewModel.Message, TextWrapping = TextWrapping.Wrap });
            Content = panel;
        }
    }
}
