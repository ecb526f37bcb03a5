using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.TaxManager.UI
{
    /// <summary>
    /// Edits the text of a text field inserted on a form. The given document is edited in place;
    /// OK closes the dialog with true, Cancel with false.
    /// </summary>
    public class InsertTextDialog : StandardDialog
    {
        private readonly RichTextBox _textBox;

        public InsertTextDialog(FlowDocument document)
            : base(new StandardDialogViewModel())
        {
            Title = "Insert Text";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            _textBox = new RichTextBox
            {
                Document = document,
                Width = 360,
                Height = 160,
                AcceptsReturn = true,
                AcceptsTab = true,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };

            var okButton = new Button { Content = "_OK", IsDefault = true, Tag = true, MinWidth = 75, Margin = new Thickness(0, 0, 6, 0) };
            var cancelButton = new Button { Content = "_Cancel", IsCancel = true, Tag = false, MinWidth = 75 };
            PrimaryButtons.Add(okButton);
            PrimaryButtons.Add(cancelButton);

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(_textBox);
            Content = panel;

            Loaded += (s, e) => _textBox.Focus();
        }

        /// <summary>
        /// The edited document.
        /// </summary>
        public FlowDocument Document
        {
            get { return _textBox.Document; }
        }
    }
}
