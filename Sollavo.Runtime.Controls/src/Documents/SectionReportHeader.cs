/*
 * Adds a page header height to a flow-document section as a registered dependency property,
 * mirroring the footer's height property.
 */
using System.Windows;
using System.Windows.Documents;

namespace Sollavo.Runtime.Controls.Documents
{
    public class SectionReportHeader : Section
    {
        /// <summary>
        /// Height defaults to 2 unless the header sets it.
        /// </summary>
        public static readonly DependencyProperty PageHeaderHeightProperty =
        DependencyProperty.Register("PageHeaderHeight", typeof(double), typeof(SectionReportHeader), new UIPropertyMetadata(2D));
        /// <summary>
        /// No validation callback is registered, so any double is stored as given; the getter's
        /// cast holds because the property is typed double.
        /// </summary>
        public double PageHeaderHeight
        {
            get { return (double)GetValue(PageHeaderHeightProperty); }
            set { SetValue(PageHeaderHeightProperty, value); }
        }
    }
}
