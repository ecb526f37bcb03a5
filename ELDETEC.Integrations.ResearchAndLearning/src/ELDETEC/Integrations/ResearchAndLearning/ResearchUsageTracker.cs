/*
 * Reports use of a named feature to a remote registration SOAP service. The static factories build
 * the service client from the configured URL or from a caller-supplied URL over an HTTPS transport
 * binding. The single-argument constructor uses the generated client's default endpoint
 * configuration instead. TrackUsageAsync reads the client id from the interaction provider and
 * sends it, with the feature name, as a LogEventRequest, returning the service's task without
 * awaiting it.
 */
using System;
using System.Threading.Tasks;
using ELDETEC.Integrations.ResearchAndLearning.Properties;
using ELDETEC.Integrations.ResearchAndLearning.Registration;

namespace ELDETEC.Integrations.ResearchAndLearning
{
	public class ResearchUsageTracker : IResearchUsageTracker
	{
		private readonly Research_RegisterSoap _service;
		private readonly IResearchAndLearningInteractionProvider _interactionProvider;

		public static IResearchUsageTracker FromSettings(IResearchAndLearningInteractionProvider interactionProvider)
		{
			return FromUrl(Settings.Default.ResearchUsageTrackerUrl, interactionProvider);
		}

		public static IResearchUsageTracker FromUrl(Uri researchRegistrationUrl, IResearchAndLearningInteractionProvider interactionProvider)
		{
			var binding = new System.ServiceModel.BasicHttpBinding(System.ServiceModel.BasicHttpSecurityMode.Transport);
            var address = new System.ServiceModel.EndpointAddress(researchRegistrationUrl);

			return new ResearchUsageTracker(new Research_RegisterSoapClient(binding, address), interactionProvider);
        }

		public ResearchUsageTracker(IResearchAndLearningInteractionProvider interactionProvider) : this(new Research_RegisterSoapClient(), interactionProvider)
		{
		}

		public ResearchUsageTracker(Research_RegisterSoap service, IResearchAndLearningInteractionProvider interactionProvider)
		{
			_service = service;
			_interactionProvider = interactionProvider;
		}

		public Task TrackUsageAsync(string feature)
		{
			var clientIdStr = _interactionProvider.ClientId;
			int clientId;
			// A client id that is null, empty or not a valid integer is sent as 1 instead of
			// failing the call, so "abc" and "" both log as client 1.
			if(!int.TryParse(clientIdStr, out clientId))
			{
				clientId = 1;
			}
			var body = new LogEventRequestBody(clientId, feature);
			var request = new LogEventRequest(body);

			return _service.LogEventAsync(request);
        }

	}
}
