using System.Windows.Controls;
using System.Windows.Documents;

namespace Sollavo.Runtime.Controls.Notes
{
    /// <summary>
    /// The RichTextBox control out of the box doesn't let you do basic things like Binding and clear,
    /// this derived class does that.
    /// </summary>
    public class BindingRichTextBox : RichTextBox
    {
        /// <summary>
        /// Gets or sets the bound document.
        /// </summary>
        /// <value>The bound document.</value>
        public FlowDocument BoundDocument
        {
            get { return GetValue(DocumentProperty) as FlowDocument; }
            set { SetValue(DocumentProperty, value); }
        }

        /// <summary>
        /// Registered as two-way by default so edits in the box flow back to the bound source
        /// without setting Mode.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DocumentProperty = System.Windows.DependencyProperty.Register(
        "BoundDocument", typeof(FlowDocument),
        typeof(BindingRichTextBox), new System.Windows.FrameworkPropertyMetadata(null,
            System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            new System.Windows.PropertyChangedCallback(DocumentChanged)));

        private static void DocumentChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            BindingRichTextBox rt = (BindingRichTextBox)obj;
            if (e.NewValue == null)
            {
                // A null binding value gives the box a fresh empty FlowDocument, which clears the
                // editor.
                rt.Document = new FlowDocument();
            }
            else
            {
                // The bound FlowDocument instance itself becomes the editor's Document, so the box
                // and the source share one document.
                rt.Document = (FlowDocument)e.NewValue;
            }
        }
    }
}
