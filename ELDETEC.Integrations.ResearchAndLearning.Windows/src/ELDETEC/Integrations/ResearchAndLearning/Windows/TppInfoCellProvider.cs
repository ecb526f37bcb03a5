/*
 * Reads TPP info from the form and metadata of one fixed cell; a cell without a sheet yields a
 * null form and so empty cell values.
 */
using Sollavo.Runtime.Structure.Forms;

namespace ELDETEC.Integrations.ResearchAndLearning.Windows
{
    public class TppInfoCellProvider : BrasarenTppInfoProvider
    {
        private readonly ICell _cell;

        public TppInfoCellProvider(ICell cell)
        {
            _cell = cell;
        }

        protected override string GetCellValue(string cellName) => GetCellValue(_cell.Sheet?.Form, cellName);

        protected override string GetResearchLink() => GetResearchLinkFromMetadata(_cell.Metadata);
    }
}
