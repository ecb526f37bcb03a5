/*
 * Adds an attached DocumentXaml string property, two-way by default, that keeps a RichTextBox's
 * content in step with a bound string. A new value goes through HtmlToXamlConverter, is loaded
 * into a fresh FlowDocument and shown. Edits to that document save its XAML back into the
 * property, and a static flag stops the change callback from rebuilding the document it just
 * saved.
 */
using System.IO;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Sollavo.Runtime.Controls.Documents
{
    class RichTextBoxHelper : DependencyObject
    {
        /// <summary>
        /// Static, so one flag is shared by every RichTextBox using the property; it is true only
        /// while the Changed handler writes back.
        /// </summary>
        private static bool isWritingBack;

        public static string GetDocumentXaml(DependencyObject obj)
        {
            return (string)obj.GetValue(DocumentXamlProperty);
        }

        public static void SetDocumentXaml(
          DependencyObject obj, string value)
        {
            obj.SetValue(DocumentXamlProperty, value);
        }

        public static readonly DependencyProperty DocumentXamlProperty =
            DependencyProperty.RegisterAttached(
                "DocumentXaml",
                typeof(string),
                typeof(RichTextBoxHelper),
                new FrameworkPropertyMetadata
                {
                    BindsTwoWayByDefault = true,
                    PropertyChangedCallback = (obj, e) =>
                    {
                        // The cast throws if the property is set on anything other than a
                        // RichTextBox.
                        var richTextBox = (RichTextBox)obj;

                        // The document's own XAML is being written back, so the content is already current
                        if (isWritingBack)
                            return;

                        // A null value gives an empty document with no Changed hook, so edits to
                        // that document are not written back.
                        if (GetDocumentXaml(richTextBox) == null)
                        {
                            richTextBox.Document = new FlowDocument();
                            return;
                        }

                        // Convert the HTML to XAML
                        var xamlString = HtmlToXamlConverter.ConvertHtmlToXaml(
                            GetDocumentXaml(richTextBox).ToString(CultureInfo.InvariantCulture), false);

                    // Load the XAML into a new document
                    var doc = new FlowDocument();
                        var range = new TextRange(doc.ContentStart, doc.ContentEnd);
                        range.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xamlString)),
                            DataFormats.Xaml);

                        // Set the document
                        richTextBox.Document = doc;
                        // Auto-adjust input box
                        richTextBox.Width = doc.GetFormattedText().WidthIncludingTrailingWhitespace + 20;
                        // When the document changes update the source
                        range.Changed += (obj2, e2) =>
                        {
                            // Handlers from earlier documents stay attached to their ranges; this
                            // check makes them do nothing once another document has replaced
                            // theirs.
                            if (richTextBox.Document == doc)
                            {
                                var mem = new MemoryStream();
                                range.Save(mem, DataFormats.Xaml);

                                isWritingBack = true;
                                try
                                {
                                    SetDocumentXaml(richTextBox,
                                      System.Text.Encoding.UTF8.GetString(mem.ToArray()));
                                }
                                finally
                                {
                                    // The finally clears the flag even if the setter or a binding
                                    // update throws, so later outside changes are still handled.
                                    isWritingBack = false;
                                }
                            }
                        };
                    }
        });
    }
}
