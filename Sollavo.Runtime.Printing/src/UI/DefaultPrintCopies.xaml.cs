/*
 * User control for default print copies. It shows or hides the print packets label from a query
 * event published at construction, keeps it updated through a change event, and unsubscribes when
 * unloaded.
 */
using System.Windows;
using System.Windows.Controls;

using Prism.Events;

using Sollavo.Runtime.Printing.Messages;
using Sollavo.Runtime.Printing.Properties;
namespace Sollavo.Runtime.Printing.UI
{
    public partial class DefaultPrintCopies : UserControl
    {
        public DefaultPrintCopies(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            var e = new PrintPacketsSettingsEventArgs();
            // Visibility is read from the same args object right after Publish, so it reflects
            // whatever HasSettings value the subscribers set during the publish.
            eventAggregator.GetEvent<CheckPrintPacketsSettingsEvent>().Publish(e);
            uiPrintPacketsLabel.Visibility = e.HasSettings ? Visibility.Visible : Visibility.Collapsed;
            eventAggregator.GetEvent<PrintPacketsSettingsChangedEvent>().Subscribe(UpdatePrintPacketsLabel);
            Unloaded += (s, args) =>
                        {
                            // Unsubscribing here stops the aggregator from calling
                            // UpdatePrintPacketsLabel on a control that has been unloaded.
                            eventAggregator.GetEvent<PrintPacketsSettingsChangedEvent>().
                                Unsubscribe(UpdatePrintPacketsLabel);
                        };
        }

        private void UpdatePrintPacketsLabel(PrintPacketsSettingsEventArgs e)
        {
            uiPrintPacketsLabel.Visibility = e.HasSettings ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// A zero height hides the default packet row when the HideDefaultPrintPacket setting is
        /// on; otherwise the row sizes to its content.
        /// </summary>
        public GridLength DefaultPacketRowHeight
        {
            get
            {
                if (Settings.Default.HideDefaultPrintPacket)
                {
                    return new GridLength(0);
                }

                return GridLength.Auto;
            }
        }
    }
}
