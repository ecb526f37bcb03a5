/*
 * Adds a page footer height to a flow-document section, stored as a WPF dependency property so
 * styles, bindings and XAML can set it.
 */
using System.Windows;
using System.Windows.Documents;

namespace Sollavo.Runtime.Controls.Documents
{
    public class SectionReportFooter : Section
    {
        /// <summary>
        /// Height defaults to 2 unless the footer sets it.
        /// </summary>
        public static readonly DependencyProperty PageFooterHeightProperty =
        DependencyProperty.Register("PageFooterHeight", typeof(double), typeof(SectionReportFooter), new UIPropertyMetadata(2D));
        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue, since bindings and XAML bypass it;
        /// logic placed here would not run for them.
        /// </summary>
        public double PageFooterHeight
        {

            get { return (double)GetValue(PageFooterHeightProperty); }
            set { SetValue(PageFooterHeightProperty, value); }
        }
    }
}
