using System;
using System.Net.Http;

namespace SOLLAVO.Core.Apps
{
    /// <summary>What one call to an outside REST service needs.</summary>
    public class RestServiceArgs
    {
        public string FullUrl { get; set; }
    }

    /// <summary>Calls to outside REST services.</summary>
    public static class Services
    {
        private static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>GETs args.FullUrl and returns the body.</summary>
        public static string HttpClient(RestServiceArgs args)
        {
            return client.GetStringAsync(args.FullUrl).GetAwaiter().GetResult();
        }
    }
}
