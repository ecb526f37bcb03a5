/*
 * Declares a flow-document Section whose report settings are WPF dependency properties, so they
 * can be set in XAML, styled or bound. It holds no logic of its own: each property is a plain
 * wrapper over GetValue and SetValue with its registered default, and the code that reads these
 * settings decides what they do.
 */
using System.Windows;
using System.Windows.Documents;

namespace Sollavo.Runtime.Controls.Documents
{
    public class ReportProperties : Section
    {
        /// <summary>
        /// Defaults to null, so an unset name reads as null rather than as an empty string;
        /// ReportTitle does the same.
        /// </summary>
        public static readonly DependencyProperty ReportNameProperty =
        DependencyProperty.Register("ReportName", typeof(string), typeof(ReportProperties), new UIPropertyMetadata(null));
        public string ReportName
        {
            // XAML and bindings can reach the dependency property without calling these accessors,
            // so logic added to a wrapper would not always run.
            get { return (string)GetValue(ReportNameProperty); }
            set { SetValue(ReportNameProperty, value); }
        }

        /// <summary>
        /// None of the registrations here supplies a change callback or coercion, so an assigned
        /// value is stored as given.
        /// </summary>
        public static readonly DependencyProperty ReportTitleProperty =
        DependencyProperty.Register("ReportTitle", typeof(string), typeof(ReportProperties), new UIPropertyMetadata(null));
        public string ReportTitle
        {
            get { return (string)GetValue(ReportTitleProperty); }
            set { SetValue(ReportTitleProperty, value); }
        }

        public static readonly DependencyProperty ShowDynamicRowPositionProperty =
        DependencyProperty.Register("ShowDynamicRowPosition", typeof(bool), typeof(ReportProperties), new UIPropertyMetadata(false));
        public bool ShowDynamicRowPosition
        {
            // The unboxing cast holds because the property system rejects values that are not of
            // the registered type, and the default is false.
            get { return (bool)GetValue(ShowDynamicRowPositionProperty); }
            set { SetValue(ShowDynamicRowPositionProperty, value); }
        }
       public static readonly DependencyProperty DynamicRowPositionCellStyleProperty =
        DependencyProperty.Register("DynamicRowPositionCellStyle", typeof(Style), typeof(ReportProperties), new UIPropertyMetadata(null));
        public Style DynamicRowPositionCellStyle
        {
            get { return (Style)GetValue(DynamicRowPositionCellStyleProperty); }
            set { SetValue(DynamicRowPositionCellStyleProperty, value); }
        }

        /// <summary>
        /// IsFrontPage and TruncateCellContentToFit, like ShowDynamicRowPosition, default to false.
        /// </summary>
        public static readonly DependencyProperty IsFrontPageProperty =
        DependencyProperty.Register("IsFrontPage", typeof(bool), typeof(ReportProperties), new UIPropertyMetadata(false));
        public bool IsFrontPage
        {
            get { return (bool)GetValue(IsFrontPageProperty); }
            set { SetValue(IsFrontPageProperty, value); }
        }

        public static readonly DependencyProperty TruncateCellContentToFitProperty = DependencyProperty.Register("TruncateCellContentToFit", typeof(bool), typeof(ReportProperties), new UIPropertyMetadata(false));
        public bool TruncateCellContentToFit
        {
            get { return (bool)GetValue(TruncateCellContentToFitProperty); }
            set { SetValue(TruncateCellContentToFitProperty, value); }
        }

        /// <summary>
        /// The five style-table name properties default to an empty string, not null like
        /// ReportName and ReportTitle, so a null check alone will not treat them as unset.
        /// </summary>
        public static readonly DependencyProperty CellStyleTableNameProperty = DependencyProperty.Register("CellStyleTableName", typeof(string), typeof(ReportProperties), new UIPropertyMetadata(""));
        public string CellStyleTableName
        {
            get { return (string)GetValue(CellStyleTableNameProperty); }
            set { SetValue(CellStyleTableNameProperty, value); }
        }

        public static readonly DependencyProperty PageHeaderCellStyleTableNameProperty = DependencyProperty.Register("PageHeaderCellStyleTableName", typeof(string), typeof(ReportProperties), new UIPropertyMetadata(""));
        public string PageHeaderCellStyleTableName
        {
            get { return (string)GetValue(PageHeaderCellStyleTableNameProperty); }
            set { SetValue(PageHeaderCellStyleTableNameProperty, value); }
        }

        public static readonly DependencyProperty HeaderCellStyleTableNameProperty = DependencyProperty.Register("HeaderCellStyleTableName", typeof(string), typeof(ReportProperties), new UIPropertyMetadata(""));
        public string HeaderCellStyleTableName
        {
            get { return (string)GetValue(HeaderCellStyleTableNameProperty); }
            set { SetValue(HeaderCellStyleTableNameProperty, value); }
        }

        public static readonly DependencyProperty TotalsFooterCellStyleTableNameProperty = DependencyProperty.Register("TotalsFooterCellStyleTableName", typeof(string), typeof(ReportProperties), new UIPropertyMetadata(""));
        public string TotalsFooterCellStyleTableName
        {
            get { return (string)GetValue(TotalsFooterCellStyleTableNameProperty); }
            set { SetValue(TotalsFooterCellStyleTableNameProperty, value); }
        }

        public static readonly DependencyProperty FooterCellStyleTableNameProperty = DependencyProperty.Register("FooterCellStyleTableName", typeof(string), typeof(ReportProperties), new UIPropertyMetadata(""));
        public string FooterCellStyleTableName
        {
            get { return (string)GetValue(FooterCellStyleTableNameProperty); }
            set { SetValue(FooterCellStyleTableNameProperty, value); }
        }

    }
}
