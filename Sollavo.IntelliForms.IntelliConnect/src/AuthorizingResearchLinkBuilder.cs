using System;
using System.Threading.Tasks;
using ELDETEC.Integrations.ResearchAndLearning;

namespace Sollavo.IntelliForms.IntelliConnect
{
    /// <summary>
    /// Builds each research link with the inner builder and hands it to the authorizer, which
    /// signs the user in (a refused sign-in throws its ResearchLinkException) and adds the
    /// session to the link.
    /// </summary>
    public class AuthorizingResearchLinkBuilder : IResearchLinkBuilder
    {
        private readonly IResearchLinkBuilder _inner;
        private readonly ISubscriptionResearchLinkAuthorizer _authorizer;

        public AuthorizingResearchLinkBuilder(IResearchLinkBuilder inner, ISubscriptionResearchLinkAuthorizer authorizer)
        {
            _inner = inner;
            _authorizer = authorizer;
        }

        public async Task<Uri> BuildCalculatorLinkAsync(string calculator)
            => await _authorizer.DecorateUrlAsync(await _inner.BuildCalculatorLinkAsync(calculator));

        public async Task<Uri> BuildClientLetterLinkAsync(string productCode)
            => await _authorizer.DecorateUrlAsync(await _inner.BuildClientLetterLinkAsync(productCode));

        public async Task<Uri> BuildDocumentLinkAsync(string publication, string paragraph)
            => await _authorizer.DecorateUrlAsync(await _inner.BuildDocumentLinkAsync(publication, paragraph));

        public async Task<Uri> BuildResearchHomeLinkAsync()
            => await _authorizer.DecorateUrlAsync(await _inner.BuildResearchHomeLinkAsync());

        public async Task<Uri> BuildSmartChartsLinkAsync(string product)
            => await _authorizer.DecorateUrlAsync(await _inner.BuildSmartChartsLinkAsync(product));

        /// <summary>
        /// Only the link is authorized; title and preview pass through.
        /// </summary>
        public async Task<TaxPrepPartnerResult> BuildTaxPrepPartnerLinkAsync(int taxYear, string productId, string form, string line)
        {
            var result = await _inner.BuildTaxPrepPartnerLinkAsync(taxYear, productId, form, line);
            return new TaxPrepPartnerResult(await _authorizer.DecorateUrlAsync(result.Url), result.Title, result.Preview);
        }

        public async Task<Uri> BuildToolLinkAsync(string tool)
            => await _authorizer.DecorateUrlAsync(await _inner.BuildToolLinkAsync(tool));
    }
}
