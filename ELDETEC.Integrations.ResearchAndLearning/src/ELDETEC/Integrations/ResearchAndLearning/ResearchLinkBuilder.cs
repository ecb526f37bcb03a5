/*
 * Builds absolute links into a research site by resolving a fixed or caller-supplied path against
 * one of four configured base addresses and appending three configured identifiers to the query.
 * The constructor validates the options once, so the builder methods use them without further
 * checks. Every link method resolves its path, parses any query already on the result, adds the
 * shared parameters through AddCommonParameters and writes the query back. The methods return
 * completed tasks because they do no I/O. The only awaited work is the tax-prep method, which asks
 * the resolver for a publication and paragraph and then reuses the document link builder.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ELDETEC.Integrations.ResearchAndLearning.Properties;

namespace ELDETEC.Integrations.ResearchAndLearning
{
    public class ResearchLinkBuilder : IResearchLinkBuilder
    {
        private readonly ITaxPrepPartnerResolver taxPrepPartnerResolver;

        public ResearchLinkBuilder(
            ResearchLinkBuilderOptions options,
            ITaxPrepPartnerResolver taxPrepPartnerResolver)
        {
            // This check is shared by the four base addresses. A relative base is rejected because
            // the builders resolve paths with new Uri(base, relative), which needs an absolute
            // base.
            void ValidateUriParameter(Uri url, string parameter)
            {
                if (url == null)
                {
                    throw new ArgumentNullException(parameter, $"{parameter} is null.");
                }

                if (!url.IsAbsoluteUri)
                {
                    throw new ArgumentException($"{parameter} must be an absolute uri", parameter);
                }
            }

            this.taxPrepPartnerResolver = taxPrepPartnerResolver;

            // Options is assigned first so that the checks below read from the property. A null
            // options object fails here instead of on the first member access.
            this.Options = options ?? throw new ArgumentNullException(nameof(options));

            ValidateUriParameter(this.Options.BaseUrl, nameof(this.Options.BaseUrl));
            ValidateUriParameter(this.Options.BaseToolsUrl, nameof(this.Options.BaseToolsUrl));
            ValidateUriParameter(this.Options.BaseCalculatorsUrl, nameof(this.Options.BaseCalculatorsUrl));
            ValidateUriParameter(this.Options.BaseSmartChartsUrl, nameof(this.Options.BaseSmartChartsUrl));

            // These three identifiers are required because AddCommonParameters puts them on every
            // link.
            if (string.IsNullOrEmpty(this.Options.CarbonProductId))
            {
                throw new ArgumentException(
                    $"{nameof(this.Options.CarbonProductId)} is null or empty.",
                    nameof(this.Options.CarbonProductId));
            }

            if (string.IsNullOrEmpty(this.Options.ApplicationContext))
            {
                throw new ArgumentException(
                    $"{nameof(this.Options.ApplicationContext)} is null or empty.",
                    nameof(this.Options.ApplicationContext));
            }

            if (string.IsNullOrEmpty(this.Options.CustomerFocusUnit))
            {
                throw new ArgumentException(
                    $"{nameof(this.Options.CustomerFocusUnit)} is null or empty.",
                    nameof(this.Options.CustomerFocusUnit));
            }
        }

        public ResearchLinkBuilderOptions Options
        {
            get;
            private set;
        }

        public Task<Uri> BuildResearchHomeLinkAsync()
        {
            // Resolution follows URI rules, so a base path of /app/ gives /app/resource/scion/,
            // but /app gives /resource/scion/ because the last segment is replaced.
            var uriBuilder = new UriBuilder(new Uri(this.Options.BaseUrl, "resource/scion/"));

            // Parsing the resolved URI keeps any query it already carries, so the common
            // parameters are added to it rather than replacing it.
            var query = uriBuilder.Uri.ParseQueryString();
            this.AddCommonParameters(query);
            uriBuilder.Query = query.ToString();

            return Task.FromResult(uriBuilder.Uri);
        }

        public Task<Uri> BuildDocumentLinkAsync(string publication, string paragraph)
        {
            // For publication "MTG01" and paragraph "P1", the path ends in
            // document/default/(@@MTG01+P1).
            var uriBuilder = new UriBuilder(new Uri(this.Options.BaseUrl, $"resource/scion/document/default/(@@{publication}+{paragraph})"));

            var query = uriBuilder.Uri.ParseQueryString();
            this.AddCommonParameters(query);
            uriBuilder.Query = query.ToString();

            return Task.FromResult(uriBuilder.Uri);
        }

        public Task<Uri> BuildClientLetterLinkAsync(string productCode)
        {
            var uriBuilder = new UriBuilder(new Uri(this.Options.BaseToolsUrl, "smartdocs/search.aspx"));

            var query = uriBuilder.Uri.ParseQueryString();
            this.AddCommonParameters(query);
            // productCode is added after the common parameters, so it comes last in the query.
            query.Add("productCode", productCode);            
            uriBuilder.Query = query.ToString();

            return Task.FromResult(uriBuilder.Uri);
        }

        public Task<Uri> BuildCalculatorLinkAsync(string calculator)
        {
            // calculator is resolved relative to BaseCalculatorsUrl, so a value with a leading
            // slash or an absolute address replaces the base path instead of extending it.
            var uriBuilder = new UriBuilder(new Uri(this.Options.BaseCalculatorsUrl, calculator));

            var query = uriBuilder.Uri.ParseQueryString();
            this.AddCommonParameters(query);
            uriBuilder.Query = query.ToString();

            return Task.FromResult(uriBuilder.Uri);
        }

        public Task<Uri> BuildToolLinkAsync(string tool)
        {
            var uriBuilder = new UriBuilder(new Uri(this.Options.BaseToolsUrl, tool));

            var query = uriBuilder.Uri.ParseQueryString();
            this.AddCommonParameters(query);
            uriBuilder.Query = query.ToString();

            return Task.FromResult(uriBuilder.Uri);
        }

        public Task<Uri> BuildSmartChartsLinkAsync(string product)
        {
            var uriBuilder = new UriBuilder(new Uri(this.Options.BaseSmartChartsUrl, "SmartCharts/Default.aspx"));

            var query = uriBuilder.Uri.ParseQueryString();
            // Unlike the other builders, this one adds product before the common parameters, so
            // product comes first in the query.
            query.Add("product", product);
            this.AddCommonParameters(query);
            uriBuilder.Query = query.ToString();

            return Task.FromResult(uriBuilder.Uri);
        }

        public async Task<TaxPrepPartnerResult> BuildTaxPrepPartnerLinkAsync(int taxYear, string productId, string form, string line)
        {
            // The resolved Publication and Paragraph go straight into BuildDocumentLinkAsync, so
            // this link carries the same common parameters as any document link.
            var info = await this.taxPrepPartnerResolver.ResolveAsync(taxYear, productId, form, line);

            var url = await this.BuildDocumentLinkAsync(info.Publication, info.Paragraph);

            return new TaxPrepPartnerResult(url, info.Title, info.Preview);
        }

        /// <summary>
        /// NameValueCollection.Add appends a value rather than overwriting it, so a key already
        /// present in the parsed query ends up holding both values.
        /// </summary>
        private void AddCommonParameters(NameValueCollection query)
        {
            query.Add("cpid", this.Options.CarbonProductId);
            query.Add("uAppCtx", this.Options.ApplicationContext);
            query.Add("cfu", this.Options.CustomerFocusUnit);
        }
    }

    public static class ResearchLinkBuilderExtensions
    {
        /// <summary>
        /// The fixed publication and paragraph are passed through the interface, so the
        /// IResearchLinkBuilder implementation decides the actual URL.
        /// </summary>
        public static Task<Uri> BuildMasterTaxGuideLinkAsync(this IResearchLinkBuilder builder)
        {
            return builder.BuildDocumentLinkAsync("MTG01", "P1");
        }
    }
}
