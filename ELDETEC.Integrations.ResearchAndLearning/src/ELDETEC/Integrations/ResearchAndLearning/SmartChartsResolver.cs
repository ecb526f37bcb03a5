/*
 * Resolves a tax-preparation form line to a publication and paragraph by querying a SmartCharts
 * SOAP service. FromSettings checks that the endpoint is absolute and that both codes are
 * non-empty before FromUri builds an HTTPS client; the constructor accepts any client.
 * ResolveAsync sends the year, product, form and line as a nested SelectionValues XML string, then
 * reads the RawLink text from the reply and splits it on pipes. The remaining classes are plain
 * data holders for results and partner details.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using ELDETEC.Integrations.ResearchAndLearning.Properties;

namespace ELDETEC.Integrations.ResearchAndLearning
{
	public class SmartChartsResolver : ITaxPrepPartnerResolver
	{
		private readonly SmartChartsSoap client;
		private readonly string authenticationCode;
		private readonly string productConfigCode;

		public static SmartChartsResolver FromSettings()
		{
			string EnsureNotNullOrEmpty(string settingsValue, string settingsName)
			{
				if(string.IsNullOrEmpty(settingsValue))
				{
					throw new InvalidOperationException(string.Format("{0} is null or empty", settingsName));
				} 

				return settingsValue;
			}

			Uri EnsureAbsolute(Uri url, string settingsName)
			{
				if(url == null)
				{
					throw new InvalidOperationException(string.Format("{0} is null", settingsName));
				}
				if(!url.IsAbsoluteUri)
				{
					throw new InvalidOperationException(string.Format("{0} must be an absolute uri", settingsName));
				}

				return url;
			}
			var settings = Settings.Default;

			var smartChartsEndpoint = EnsureAbsolute(settings.SmartChartsEndPoint, "SmartChartsEndPoint");
			var authenticationCode = EnsureNotNullOrEmpty(settings.AuthenticationCode, "AuthenticationCode");
			var productConfigCode = EnsureNotNullOrEmpty(settings.ProductConfigCode, "ProductConfigCode");

			return FromUri(smartChartsEndpoint, authenticationCode, productConfigCode);
		} 

		public static SmartChartsResolver FromUri(Uri smartChartsEndpoint, string authenticationCode, string productConfigCode)
		{
			var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
			var address = new EndpointAddress(smartChartsEndpoint);

			return new SmartChartsResolver(new SmartChartsSoapClient(binding, address), authenticationCode, productConfigCode);
		}

		public SmartChartsResolver(SmartChartsSoap client, string authenticationCode, string productConfigCode)
		{
			this.productConfigCode = productConfigCode;
			this.authenticationCode = authenticationCode;
			this.client = client;
		}

		/// <summary>
		/// Every failure, including service errors, unparsable reply XML and a malformed RawLink,
		/// is rethrown as ResearchLinkException with InternalError and the original exception
		/// attached.
		/// </summary>
		public async Task<TaxPrepPartnerResolveResult> ResolveAsync(int taxYear, string productId, string form, string line)
		{
			try
			{
				// Each level nests the next, following the same Year/TPPProduct/Form/Line path
				// that is read back from the reply. For example, taxYear 2020 becomes
				// <Year><Value>2020</Value><TPPProduct>… .
				var selectionValues = new XElement("SelectionValues",
								new XElement("Year",
									new XElement("Value", taxYear),
									new XElement("TPPProduct",
										new XElement("Value", productId),
										new XElement("Form",
											new XElement("Value", form),
											new XElement("Line",
												new XElement("Value", line)
											)
										)
									)
								)
							);

				// The selection XML travels as its string form inside the request body, not as an
				// XML node.
				var request = new GetSmartChartsDataRequest(new GetSmartChartsDataRequestBody(authenticationCode, productConfigCode, string.Empty, string.Empty, selectionValues.ToString()));
				var response = await client.GetSmartChartsDataAsync(request);
				var resultXmlString = response.Body.GetSmartChartsDataResult;
				var resultXml = XDocument.Parse(resultXmlString);

				const string xpath_RawLink = "string(/Data/Year/TPPProduct/Form/Line/DataItems/RawLink)";
				// Wrapping the path in string() makes XPathEvaluate return a string, empty when
				// RawLink is missing. A missing link then splits into one segment and fails the
				// check below instead of yielding null.
				var rawLink = resultXml.XPathEvaluate(xpath_RawLink) as string;

				var rawLinkSegments = rawLink?.Split('|');

				if(rawLinkSegments == null || rawLinkSegments.Length < 3)
				{
					throw new FormatException("RawLink is expected to be a pipe-delimited string with at least 3 segments. Actual value: " + (rawLink ?? "<null>"));
				} 

				// Segment 0 and any segments after index 2 are ignored, so "a|PUB|PARA|x" gives
				// publication PUB and paragraph PARA.
				var result = new TaxPrepPartnerResolveResult(rawLinkSegments[1], rawLinkSegments[2]);

				return result;
			}
			catch(Exception ex)
			{
				throw new ResearchLinkException(ResearchStatus.InternalError, ex);
			}
		}
	}

	/// <summary>
	/// Only Publication and Paragraph are set by the constructor; Title and Preview stay null until
	/// assigned.
	/// </summary>
	public class TaxPrepPartnerResolveResult
	{
		public TaxPrepPartnerResolveResult(string publication, string paragraph)
		{
			Publication = publication;
			Paragraph = paragraph;
		}

		public string Publication {get;set;}
		public string Paragraph { get; set; }
		public string Title {get;set;}
		public string Preview {get;set;}
	}

	/// <summary>
	/// Holds a link URL with its title and preview text, and all three remain settable after
	/// construction.
	/// </summary>
	public class TaxPrepPartnerResult
	{
		public TaxPrepPartnerResult(Uri url, string title, string preview)
		{
			Url = url;
			Title = title;
			Preview = preview;
		}

		public Uri Url { get; set; }
		public string Title { get; set; }
		public string Preview { get; set; }
	}

    /// <summary>
    /// Holds partner details as plain strings, including authentication and product config codes of
    /// the same kind the resolver sends.
    /// </summary>
    public class TppInfo
    {
        public string Year { get; set; }
        public string FormName { get; set; }
        public string ResearchLink { get; set; }
        public string PubInfo { get; set; }
        public string ProductId { get; set; }
        public string LineNumber { get; set; }
        public string AuthenticationCode { get; set; }
        public string ProductConfigCode { get; set; }
        public string Url { get; set; }
        public string Pub { get; set; }
        public string Link { get; set; }
    }
}
