/*
 * MEF-exported IIpResolver that fetches address info through ExternalAddressResolver from the web
 * service URL held in the application settings. It then parses the result into an IPAddress that
 * carries the timestamp of the request.
 */
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Reactive;
using System.Threading.Tasks;
using Sollavo.Infrastructure.Properties;

namespace Sollavo.Infrastructure.Identification
{
    [Export( typeof( IIpResolver ) )]
    public class WcfIpResolver : IIpResolver
    {
        private readonly IHttpService _service;

        /// <summary>
        /// MEF uses this parameterless constructor, which creates its own HttpService; the other
        /// constructor takes any IHttpService.
        /// </summary>
        [ImportingConstructor]
        public WcfIpResolver() : this( new HttpService() )
        {
            
        }

        public WcfIpResolver( IHttpService service )
        {
            _service = service;
        }

        public async Task<Timestamped<IPAddress>> GetTimestampedIpAddressAsync()
        {
            ExternalAddressResolver.IpAddressRequestResult addressResult = await ExternalAddressResolver.GetAddressInfo( _service, Settings.Default.IpAddressInfoWebServiceUrl ).ConfigureAwait( false );
            // IPAddress.Parse throws if the returned text is not a valid address.
            return new Timestamped<IPAddress>( IPAddress.Parse( addressResult.IpAddress ), addressResult.TimeStamp );
        }
    }
}
