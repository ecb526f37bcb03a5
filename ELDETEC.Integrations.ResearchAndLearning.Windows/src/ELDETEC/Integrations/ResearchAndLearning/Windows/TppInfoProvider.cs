/*
 * Reads TPP info from whatever form and cell are active in the formset at each call, so results
 * follow the current selection. With no active form or cell the values are empty.
 */
using Sollavo.Runtime.UI.ViewModel;

namespace ELDETEC.Integrations.ResearchAndLearning.Windows
{
    public class TppInfoProvider : BrasarenTppInfoProvider
    {
        private readonly IFormsetViewModel _formset;

        public TppInfoProvider(IFormsetViewModel formset)
        {
            _formset = formset;
        }

        protected override string GetCellValue(string cellName) => GetCellValue(_formset.ActiveFormView?.Form, cellName);

        protected override string GetResearchLink()
        {
            var cellView = _formset.ActiveCellView;
            return cellView == null ? string.Empty : GetResearchLinkFromMetadata(cellView.Metadata);
        }
    }
}
