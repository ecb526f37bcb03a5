/*
 * Exposes one page's print alignment values to binding. The header holds the page name, and the
 * sheet name and sheet view model are kept as given. Each of the eight nullable alignment
 * properties gets and sets its value through the extractor passed in.
 */
using Sollavo.Core.Model;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Controls.UI
{
    /// <summary>
    /// One page offered for print alignment: its header is the page name, and each alignment
    /// property reads and writes the page's value through the extractor, keyed by the property's
    /// own name (PrintAlignmentValueExtractorConstants names them).
    /// </summary>
    public class PageAlignmentViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplied by the caller and used by every alignment property. Nothing here creates or
        /// replaces it.
        /// </summary>
        private readonly IPrintAlignmentValueExtractor _extractor;

        public PageAlignmentViewModel(IPrintAlignmentValueExtractor extractor, string pageName, string sheetName, ISheetViewModel sheetViewModel)
        {
            _extractor = extractor;
            // The page name becomes the Header, which the alignment getters and setters also pass
            // to the extractor.
            Header = pageName;
            SheetName = sheetName;
            SheetViewModel = sheetViewModel;
        }

        public string Header { get; }

        public string SheetName { get; }

        public ISheetViewModel SheetViewModel { get; }

        public double? TopMargin
        {
            get => _extractor.GetValue(Header);
            // The value is written to the extractor before PropertyChanged is raised, so a bound
            // view that reads TopMargin again gets what the extractor now returns. Null is passed
            // on as is.
            set { _extractor.SetValue(Header, value); OnPropertyChanged(nameof(TopMargin)); }
        }

        /// <summary>
        /// LeftMargin and the properties below follow the same write-then-notify steps, each
        /// raising the change for its own name only.
        /// </summary>
        public double? LeftMargin
        {
            get => _extractor.GetValue(Header);
            set { _extractor.SetValue(Header, value); OnPropertyChanged(nameof(LeftMargin)); }
        }

        public double? SectionSpacer
        {
            get => _extractor.GetValue(Header);
            set { _extractor.SetValue(Header, value); OnPropertyChanged(nameof(SectionSpacer)); }
        }

        public double? SectionSpacer1
        {
            get => _extractor.GetValue(Header);
            set { _extractor.SetValue(Header, value); OnPropertyChanged(nameof(SectionSpacer1)); }
        }

        public double? SectionSpacer2
        {
            get => _extractor.GetValue(Header);
            set { _extractor.SetValue(Header, value); OnPropertyChanged(nameof(SectionSpacer2)); }
        }

        public double? PrintArea
        {
            get => _extractor.GetValue(Header);
            set { _extractor.SetValue(Header, value); OnPropertyChanged(nameof(PrintArea)); }
        }

        public double? RowSpacing
        {
            get => _extractor.GetValue(Header);
            set { _extractor.SetValue(Header, value); OnPropertyChanged(nameof(RowSpacing)); }
        }

        public double? ColumnSpacing
        {
            get => _extractor.GetValue(Header);
            set { _extractor.SetValue(Header, value); OnPropertyChanged(nameof(ColumnSpacing)); }
        }
    }
}
