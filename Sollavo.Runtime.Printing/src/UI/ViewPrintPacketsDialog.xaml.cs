using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Prism.Events;
using Sollavo.Runtime.Printing.Messages;

namespace Sollavo.Runtime.Printing.UI
{
    /// <summary>
    /// Preferences pane with a button that opens the print packets dialog.
    /// </summary>
    public partial class ViewPrintPacketsDialog
    {
        private readonly IEventAggregator _eventAggregator;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewPrintPacketsDialog" /> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        [ImportingConstructor]
        public ViewPrintPacketsDialog(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            _eventAggregator = eventAggregator;
        }

        #endregion

        #region Event Handlers

        private void ShowPrintTemplatesDialogClick(object sender, RoutedEventArgs e)
        {
            // Marked handled so the click does not bubble to containing preferences controls.
            e.Handled = true;
            // The pane does not open the dialog itself; whoever subscribes to
            // ShowPrintPacketsEvent does.
            _eventAggregator.GetEvent<ShowPrintPacketsEvent>().Publish(new ShowPrintPacketsEventArgs());
        }

        #endregion
    }
}
