/*
 * Checks how ResearchLinkBuilder forms URLs from the shared ResearchSettings, and how
 * SmartChartsResolver's SOAP call turns a year, product, form and line into a publication and
 * paragraph. A SOAP service made for each test sends the request's selection values back as a
 * RawLink shaped SC|TPP{product}{year}|{form}-L{line}. The resolver splits that link into
 * publication and paragraph, and the builder puts them into a document link. Other tests fix how a
 * link's own query combines with the common parameters, and check that bad settings are refused
 * with the name of the offending setting.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using ELDETEC.Integrations.ResearchAndLearning;
using Xunit;

namespace Sollavo.IntelliForms.Tests.ResearchAndLearning
{
    /// <summary>
    /// Research links from the settings, and the tax prep partner link of a form's line resolved
    /// through a SmartCharts stand-in.
    /// </summary>
    [Collection(ResearchSettingsCollection.Name)]
    public class ResearchLinkTests
    {
        /// <summary>
        /// The query that every built link is expected to carry, appended after a link's own query
        /// or placed before a trailing parameter, depending on the link.
        /// </summary>
        private const string Common = "cpid=Sollavo&uAppCtx=Sollavo&cfu=Sollavo";

        /// <summary>
        /// Namespace of the SOAP body elements, both in the request the resolver sends and in the
        /// response built below.
        /// </summary>
        private static readonly XNamespace Charts = "https://charts.example/";

        /// <summary>
        /// Reads year, product, form and line from the request's selection values and answers the
        /// chart whose RawLink is made of them, or the given RawLink.
        /// </summary>
        internal static HttpStandIn SmartChartsStandIn(string rawLink = null)
        {
            return HttpStandIn.SoapService(request =>
            {
                // selectionValues holds an XML document as text, so it is parsed again; the
                // nesting is Year, TPPProduct, Form, Line, each with a Value child.
                var year = XElement.Parse(request.Element(Charts + "selectionValues").Value).Element("Year");
                var product = year.Element("TPPProduct");
                var form = product.Element("Form");
                var line = form.Element("Line");
                var link = rawLink ?? $"SC|TPP{product.Element("Value").Value}{year.Element("Value").Value}|{form.Element("Value").Value}-L{line.Element("Value").Value}";
                var data = new XElement("Data", new XElement("Year", new XElement("TPPProduct", new XElement("Form",
                    new XElement("Line", new XElement("DataItems", new XElement("RawLink", link)))))));
                // The result element also carries its XML as text, in the same nested shape as the
                // request.
                return new XElement(Charts + "GetSmartChartsDataResponse", new XElement(Charts + "GetSmartChartsDataResult", data.ToString()));
            });
        }

        /// <summary>
        /// The resolver on the settings' endpoint and codes, over plain http (the part's FromSettings
        /// asks for https).
        /// </summary>
        internal static SmartChartsResolver ResolverFromSettings()
        {
            // A plain BasicHttpBinding, which works with the http URL the test service listens on.
            var client = new SmartChartsSoapClient(new BasicHttpBinding(), new EndpointAddress(ResearchSettings.Get<Uri>("SmartChartsEndPoint")));
            return new SmartChartsResolver(client, ResearchSettings.Get<string>("AuthenticationCode"), ResearchSettings.Get<string>("ProductConfigCode"));
        }

        [Fact]
        public async Task BuildsTheResearchLinksFromTheSettingsAndALinesExplanationFromItsFormAndLine()
        {
            using (var smartCharts = SmartChartsStandIn())
            {
                ResearchSettings.Set("SmartChartsEndPoint", smartCharts.Url);
                IResearchLinkBuilder builder = new ResearchLinkBuilder(ResearchLinkBuilderOptions.FromSettings(), ResolverFromSettings());

                Assert.Equal("https://127.0.0.1/research/resource/scion/?" + Common, (await builder.BuildResearchHomeLinkAsync()).AbsoluteUri);
                Assert.Equal("https://127.0.0.1/research/resource/scion/document/default/(@@MTG01+P1)?" + Common, (await builder.BuildMasterTaxGuideLinkAsync()).AbsoluteUri);
                Assert.Equal("https://127.0.0.1/calculators/1040/amt.aspx?" + Common, (await builder.BuildCalculatorLinkAsync("1040/amt.aspx")).AbsoluteUri);
                Assert.Equal("https://127.0.0.1/tools/planner.aspx?" + Common, (await builder.BuildToolLinkAsync("planner.aspx")).AbsoluteUri);

                var explanation = await builder.BuildTaxPrepPartnerLinkAsync(2024, "1040", "1040", "7");
                // TPP10402024 and 1040-L7 from the RawLink become the (@@publication+paragraph)
                // segment of the document link.
                Assert.Equal("https://127.0.0.1/research/resource/scion/document/default/(@@TPP10402024+1040-L7)?" + Common, explanation.Url.AbsoluteUri);
            }
        }

        [Fact]
        public async Task ALinksOwnQueryIsKeptAndTheCommonParametersFollowOrPrecedeAsEachLinkSays()
        {
            // None of the links built here need the resolver, so null is passed.
            var builder = new ResearchLinkBuilder(ResearchLinkBuilderOptions.FromSettings(), null);

            // The link's own query year=2024 stays first, and the common parameters follow after
            // an ampersand.
            Assert.Equal("https://127.0.0.1/calculators/amt.aspx?year=2024&" + Common, (await builder.BuildCalculatorLinkAsync("amt.aspx?year=2024")).AbsoluteUri);
            Assert.Equal("https://127.0.0.1/SmartCharts/Default.aspx?product=ALINED&" + Common, (await builder.BuildSmartChartsLinkAsync("ALINED")).AbsoluteUri);
            // For client letters the common parameters come first and productCode follows, with
            // its space encoded as a plus sign.
            Assert.Equal("https://127.0.0.1/tools/smartdocs/search.aspx?" + Common + "&productCode=CL+1", (await builder.BuildClientLetterLinkAsync("CL 1")).AbsoluteUri);
        }

        [Fact]
        public void MissingOrRelativeSettingsAreRefusedByName()
        {
            // The setting is saved here and restored in finally, so a failing assertion does not
            // leave a relative URL for other tests in the collection.
            var tools = ResearchSettings.Get<Uri>("BaseToolsUrl");
            ResearchSettings.Set("BaseToolsUrl", new Uri("tools/", UriKind.Relative));
            try
            {
                var ex = Assert.Throws<InvalidOperationException>(() => ResearchLinkBuilderOptions.FromSettings());
                Assert.Equal("BaseToolsUrl must be an absolute uri", ex.Message);
            }
            finally
            {
                ResearchSettings.Set("BaseToolsUrl", tools);
            }

            var options = ResearchLinkBuilderOptions.FromSettings();
            // FromSettings accepts the settings, but the builder's constructor rejects an empty
            // CarbonProductId and names it as the parameter.
            options.CarbonProductId = "";
            Assert.Equal("CarbonProductId", Assert.Throws<ArgumentException>(() => new ResearchLinkBuilder(options, null)).ParamName);
        }

        [Fact]
        public async Task SmartChartsResolvesTheChartLinkOfAFormsLine()
        {
            using (var smartCharts = SmartChartsStandIn())
            {
                ResearchSettings.Set("SmartChartsEndPoint", smartCharts.Url);

                var result = await ResolverFromSettings().ResolveAsync(2024, "1040", "Sch A", "4");

                // Publication and Paragraph are the second and third pipe-separated segments of
                // the RawLink.
                Assert.Equal("TPP10402024", result.Publication);
                Assert.Equal("Sch A-L4", result.Paragraph);
                var request = smartCharts.SoapRequests.Single();
                // The authentication and product config codes from the settings travel in the SOAP
                // body, not in headers.
                Assert.Equal("Sollavo", request.Element(Charts + "authenticationCode").Value);
                Assert.Equal("Sollavo", request.Element(Charts + "productConfigCode").Value);
                // The SOAPAction header is compared after its surrounding quotes are removed.
                Assert.Equal("https://charts.example/GetSmartChartsData", smartCharts.Requests.Single().Headers["SOAPAction"].Trim('"'));
            }
        }

        [Fact]
        public async Task ARawLinkOfFewerThanThreeSegmentsIsAnInternalError()
        {
            // A two-segment RawLink has no paragraph segment.
            using (var smartCharts = SmartChartsStandIn(rawLink: "SC|TPP10402024"))
            {
                ResearchSettings.Set("SmartChartsEndPoint", smartCharts.Url);

                var ex = await Assert.ThrowsAsync<ResearchLinkException>(() => ResolverFromSettings().ResolveAsync(2024, "1040", "1040", "7"));

                // The resolver wraps the parsing failure as InternalError and keeps the
                // FormatException as its inner exception.
                Assert.Equal(ResearchStatus.InternalError, ex.ResearchStatus);
                Assert.IsType<FormatException>(ex.InnerException);
            }
        }
    }
}
