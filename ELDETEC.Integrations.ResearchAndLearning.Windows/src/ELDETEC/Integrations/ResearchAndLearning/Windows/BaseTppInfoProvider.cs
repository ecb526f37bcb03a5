using System;

namespace ELDETEC.Integrations.ResearchAndLearning.Windows
{
    /// <summary>
    /// Tax-prep-partner info of the current line. The year and the product come from the form's
    /// "Year" and "Product" cells; the form name, line number and publication id come from the
    /// line's research link, "form|line|pubId". The info is valid when every part is there and
    /// the year is a number.
    /// </summary>
    public abstract class BaseTppInfoProvider : ITppInfoProvider
    {
        private const string YearCellName = "Year";
        private const string ProductCellName = "Product";

        protected abstract string GetCellValue(string cellName);

        protected abstract string GetResearchLink();

        public string Year => GetCellValue(YearCellName);

        public string ProductId => GetCellValue(ProductCellName);

        public string FormName => GetResearchLinkSegment(0);

        public string LineNumber => GetResearchLinkSegment(1);

        public string PubId => GetResearchLinkSegment(2);

        public bool IsValid
        {
            get
            {
                int year;
                return int.TryParse(Year, out year)
                       && !string.IsNullOrEmpty(ProductId)
                       && !string.IsNullOrEmpty(FormName)
                       && !string.IsNullOrEmpty(LineNumber)
                       && !string.IsNullOrEmpty(PubId);
            }
        }

        private string GetResearchLinkSegment(int index)
        {
            var segments = (GetResearchLink() ?? string.Empty).Split('|');
            return index < segments.Length ? segments[index].Trim() : string.Empty;
        }
    }
}
