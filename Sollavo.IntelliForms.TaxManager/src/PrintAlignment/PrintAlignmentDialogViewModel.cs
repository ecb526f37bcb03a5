using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Model;
using Sollavo.Runtime.Controls.UI;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.IntelliForms.TaxManager.PrintAlignment
{
    /// <summary>
    /// The pages of one form whose print alignment can be adjusted, and the page being adjusted.
    /// The pages come from the form's alignment value extractor; each page's adjustments are
    /// written to the form as they are made.
    /// </summary>
    public class PrintAlignmentDialogViewModel : ViewModelBase
    {
        private PageAlignmentViewModel _selectedPage;

        public PrintAlignmentDialogViewModel(IPrintAlignmentValueExtractor valueExtractor, Func<string, ISheetViewModel> sheetProvider)
        {
            Pages = valueExtractor.GetAvailablePages(sheetProvider).ToList();
            _selectedPage = Pages.FirstOrDefault();
        }

        public IList<PageAlignmentViewModel> Pages { get; private set; }

        /// <summary>
        /// The page shown for adjusting; the first page until another is chosen.
        /// </summary>
        public PageAlignmentViewModel SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                _selectedPage = value;
                OnPropertyChanged("SelectedPage");
            }
        }
    }
}
