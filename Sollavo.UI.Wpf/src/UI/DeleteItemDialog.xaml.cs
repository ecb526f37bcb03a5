using System.Windows;

namespace Sollavo.UI.Wpf.UI
{
    /// <summary>
    ///  Dialog used to confirm the deletion of an item from the BRASAREN UI
    /// </summary>
    public partial class DeleteItemDialog : StandardDialog
    {

        // Constructor
        public DeleteItemDialog()
            : base()
        {
            // DialogTextBlock only exists after this call, which DialogText relies on.
            InitializeComponent();
            DialogTextBlock.Text = _DialogText;
            this.DataContext = this;
            this.Owner = Application.Current.MainWindow;
        }


        // Public Properties

        private string _TitleContent = "Delete Item"; // Default value
        public string TitleContent
        {
            get { return _TitleContent; }
            set
            {
                // The setter prefixes "Delete ", so passing "File" reads back as "Delete File".
                _TitleContent = "Delete " + value;
            }
        }

        private string _DialogText = "Are you sure you want to delete the selected Item?"; // Default value
        public string DialogText
        {
            // Reads the text block, not the stored field; before DialogText is set this gives
            // the default text written by the constructor.
            get { return DialogTextBlock.Text; }
            set 
            {
                _DialogText = "Are you sure you want to delete the selected " + value + "?";
                DialogTextBlock.Text = _DialogText;
            }
        }
    }
}
