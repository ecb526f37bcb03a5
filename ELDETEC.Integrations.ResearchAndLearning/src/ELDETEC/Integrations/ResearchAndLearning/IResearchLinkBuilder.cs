namespace ELDETEC.Integrations.ResearchAndLearning
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Defines methods that build links to BRASAREN.
    /// </summary>
    public interface IResearchLinkBuilder
    {
        /// <summary>
        /// Builds a link to an BRASAREN 'calculator'.
        /// </summary>
        /// <param name="calculator">The calculator name.</param>
        /// <returns>
        /// A link to the specified <paramref name="calculator"/>.
        /// </returns>
        Task<Uri> BuildCalculatorLinkAsync(string calculator);

        /// <summary>
        /// Builds a link to an BRASAREN Client Letter.
        /// </summary>
        /// <param name="productCode">The product code that uniquely identifes the client letter.</param>
        /// <returns>
        /// A link to the specified Client Letter.
        /// </returns>
        Task<Uri> BuildClientLetterLinkAsync(string productCode);

        /// <summary>
        /// Builds a link to a specific document within a publication.
        /// </summary>
        /// <param name="publication">The publication (pub id).</param>
        /// <param name="paragraph">The paragraph within which the document's content resides.</param>
        /// <returns>
        /// A deep link to the relevant document.
        /// </returns>
        Task<Uri> BuildDocumentLinkAsync(string publication, string paragraph);

        /// <summary>
        /// Builds a link to the research site home page.
        /// </summary>
        /// <returns>
        /// A link to the home page of the research site.
        /// </returns>
        Task<Uri> BuildResearchHomeLinkAsync();

        /// <summary>
        /// Builds a link to an BRASAREN SmartChart.
        /// </summary>
        /// <param name="product">
        /// The BRASAREN product for which to build a link (this should be one of the values returned by
        /// the current tax year 'product' list request).
        /// </param>
        /// <returns>
        /// A link to the specified <paramref name="product"/>'s SmartChart.
        /// </returns>
        Task<Uri> BuildSmartChartsLinkAsync(string product);

        /// <summary>
        /// Build a link to an BRASAREN Tax Prep Partner (TPP).
        /// </summary>
        /// <param name="taxYear">The tax year.</param>
        /// <param name="productId">The 1040 product identifier.</param>
        /// <param name="form">The form.</param>
        /// <param name="line">The line.</param>
        /// <returns>
        /// A tax prep partner result containing the resolved link and whether Tax Prep Partner is configured.
        /// </returns>
        Task<TaxPrepPartnerResult> BuildTaxPrepPartnerLinkAsync(int taxYear, string productId, string form, string line);

        /// <summary>
        /// Builds a link to an BRASAREN tool.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <returns>
        /// A link to the specified BRASAREN <paramref name="tool"/>.
        /// </returns>
        Task<Uri> BuildToolLinkAsync(string tool);
    }
}
