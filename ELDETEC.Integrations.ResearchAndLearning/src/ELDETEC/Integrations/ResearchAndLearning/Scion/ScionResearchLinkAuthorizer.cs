/*
 * Authorizes access to research content through a Scion SOAP service, caching a login token and a
 * list of permitted unit ids in the settings provider's extra data. FromSettings validates the
 * configured service URL and application id, then passes them to a factory, FromUri by default,
 * which builds an HTTPS client. DecorateUrlAsync and PreAuthorizeAccessToPubIdAsync both depend on
 * GetLoginTokenAsync, which reuses a cached token or logs in with the stored credentials, first
 * looking up the public IP when that is allowed and missing. Service error codes become
 * ResearchLinkException statuses, and only successful results are cached.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.ServiceModel;
using ELDETEC.Integrations.ResearchAndLearning.Properties;
using Proview.Scion;

namespace ELDETEC.Integrations.ResearchAndLearning.Scion
{
    public class ScionResearchLinkAuthorizer : IResearchLinkAuthorizer
	{
		private readonly ScionSoap _service;
		private readonly IResearchLinkSettingsProvider _settingsProvider;
		private readonly string _applicationId;

		public static IResearchLinkAuthorizer FromSettings(IResearchLinkSettingsProvider settingsProvider)
		{
			return FromSettingsCore(settingsProvider, FromUri);
		}

		/// <summary>
		/// Protected and parameterized by a factory, so a derived class can build its own
		/// authorizer after the same checks. Each check throws InvalidOperationException naming the
		/// bad setting before the factory runs.
		/// </summary>
		protected static IResearchLinkAuthorizer FromSettingsCore(IResearchLinkSettingsProvider settingsProvider, Func<Uri, string, IResearchLinkSettingsProvider, IResearchLinkAuthorizer> factory)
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

			var scionServiceUrl = EnsureAbsolute(Settings.Default.ScionServiceUrl, "ScionServiceUrl");
			var applicationId = EnsureNotNullOrEmpty(Settings.Default.ApplicationId, "ApplicationId");

			return factory(scionServiceUrl, applicationId, settingsProvider);
		}

		public static IResearchLinkAuthorizer FromUri(Uri scionServiceUrl, string applicationID, IResearchLinkSettingsProvider settingsProvider)
		{
			return new ScionResearchLinkAuthorizer(CreateService(scionServiceUrl), applicationID, settingsProvider);
		}

		protected static ScionSoap CreateService(Uri scionServiceUrl)
		{
			var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
			// Raises both limits to 262144 bytes; with the default buffered transfer mode, WCF
			// requires MaxBufferSize to equal MaxReceivedMessageSize.
			binding.MaxReceivedMessageSize = 262144;
			binding.MaxBufferSize = 262144;
			var address = new EndpointAddress(scionServiceUrl);

			return new ScionSoapClient(binding, address);
		}


		public ScionResearchLinkAuthorizer(ScionSoap service, string applicationId, IResearchLinkSettingsProvider settingsProvider)
		{
			_settingsProvider = settingsProvider;
			_service = service;
			_applicationId = applicationId;
		}

		/// <summary>
		/// Appends AtlasTicket, IBUMSID (session id), IBUMSWB (WBID) and wksso=false to the URL's
		/// existing query parameters. Login failures propagate here without being wrapped.
		/// </summary>
		public async Task<Uri> DecorateUrlAsync(Uri url)
		{
			var loginToken = await GetLoginTokenAsync();
			var uriBuilder = new UriBuilder(url);
			var queryParams = url.ParseQueryString();
			queryParams.Add("AtlasTicket", loginToken.AtlasAuthenticationToken);
			queryParams.Add("IBUMSID", loginToken.SessionID.ToString());
			queryParams.Add("IBUMSWB", loginToken.WBID);
			queryParams.Add("wksso", "false");
			uriBuilder.Query = queryParams.ToString();

			return uriBuilder.Uri;
		}

		/// <summary>
		/// Returns true when any given pub id appears in the permissible units: units [10, 20] with
		/// pubIds [5, 20] gives true, and no ids at all gives false. ResearchLinkExceptions pass
		/// through unchanged, while any other failure, such as a network fault or a non-numeric
		/// unit, is wrapped as InternalError.
		/// </summary>
		public async Task<bool> PreAuthorizeAccessToPubIdAsync(params int[] pubIds)
		{
			try
			{
				var permissibleUnits = await GetSubscriptionsAsync();
				var intersectUnits = permissibleUnits.Intersect(pubIds);
				return intersectUnits.Any();
			}
			catch(ResearchLinkException)
			{
				throw;
			}
			catch(Exception ex)
			{
				throw new ResearchLinkException(ResearchStatus.InternalError, ex);
			}
		}

		protected ScionSoap Service { get { return _service; } }
		protected IResearchLinkSettingsProvider SettingsProvider { get { return _settingsProvider; } }
		protected string ApplicationId { get { return _applicationId; } }

		protected virtual async Task<ScionLoginToken> GetLoginTokenAsync()
		{
			// A cached token skips the whole login. Tokens are stored only after ErrorCode 0, so a
			// failed login is tried again on the next call.
			var token = await _settingsProvider.GetExtraDataAsync<ScionLoginToken>("ScionLoginToken") ;
			if(token != null)
			{
				return token;
			}

			var researchAndLearningSettings = await _settingsProvider.GetSettingsAsync();
			// The public IP is fetched only when IP access is allowed and no address is stored. It
			// is set on this settings object, and nothing here saves it back.
			if(researchAndLearningSettings.IsIpAddressAllowed && string.IsNullOrEmpty(researchAndLearningSettings.IpAddress))
			{
				var ipAddress = await GetIpAddressAsync();
				researchAndLearningSettings.IpAddress = ipAddress;
			}

			// Checked after the IP lookup, so IsValid sees the fetched address.
			if(!researchAndLearningSettings.IsValid())
			{
				throw new ResearchLinkException(ResearchStatus.NotConfigured);
			}

			var body = new LoginTokenRequestBody(ApplicationId, researchAndLearningSettings.UserName, researchAndLearningSettings.Password, "", researchAndLearningSettings.IpAddress, "");
			var request = new LoginTokenRequest(body);
			var loginTokenResult = (await _service.LoginTokenAsync(request)).Body.LoginTokenResult;
			token = ScionLoginToken.FromXml(loginTokenResult);

			// Code 12 maps to a credentials error and every other non-zero code to InternalError;
			// neither result is cached.
			switch(token.ErrorCode)
			{
				case 0:
				await _settingsProvider.SetExtraDataAsync("ScionLoginToken", token);
				return token;
				case 12:
				throw new ResearchLinkException(ResearchStatus.CredentialsError);
				default:
				throw new ResearchLinkException(ResearchStatus.InternalError);
			}
		}

		/// <summary>
		/// Reuses the cached unit list when present. Otherwise it obtains a token, possibly the
		/// cached one, and queries subscriptions with that token's WBID and session id.
		/// </summary>
		protected virtual async Task<int[]> GetSubscriptionsAsync()
		{
			var permissibleUnits = await _settingsProvider.GetExtraDataAsync<int[]>("ScionPermissibleUnits");
			if(permissibleUnits != null)
			{
				return permissibleUnits;
			}

			var token = await GetLoginTokenAsync();

			var queryBody = new QuerySubscriptionInSAASRequestBody(token.WBID, token.SessionID, "h12", false, "");
			var queryRequest = new QuerySubscriptionInSAASRequest(queryBody);
			var subscriptionsResult = (await _service.QuerySubscriptionInSAASAsync(queryRequest)).Body.QuerySubscriptionInSAASResult;
			var subscriptions = ScionSubscriptionsInSAAS.FromXml(subscriptionsResult);

			switch(subscriptions.ErrorCode)
			{
				case 0:
				var permissibleUnitsString = subscriptions.PermissibleUnits;
				// Splits on commas, dropping empty entries, and parses each entry as an int, so
				// "10,,20," yields [10, 20]. A non-numeric entry throws FormatException before
				// anything is cached.
				permissibleUnits = permissibleUnitsString.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
				await _settingsProvider.SetExtraDataAsync("ScionPermissibleUnits", permissibleUnits);
				return permissibleUnits;
				// Code 4 is reported as an invalid WBID, and the cached token is left in place.
				case 4:
				throw new ResearchLinkException(ResearchStatus.InvalidWbid);
				case 12:
				throw new ResearchLinkException(ResearchStatus.CredentialsError);
				default:
				throw new ResearchLinkException(ResearchStatus.InternalError);
			}
		}

		/// <summary>
		/// Any non-zero error code from the lookup becomes ResearchStatus.Unknown.
		/// </summary>
		protected virtual async Task<string> GetIpAddressAsync()
		{
			var ipResult = (await _service.GetIPAddressAsync(new GetIPAddressRequest(new GetIPAddressRequestBody()))).Body.GetIPAddressResult;
			var ipAddress = IPAddressResult.FromXml(ipResult);
			if(ipAddress.ErrorCode == 0)
			{
				return ipAddress.IPAddress;
			}
			throw new ResearchLinkException(ResearchStatus.Unknown);
		}
	}
}
