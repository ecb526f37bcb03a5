/*
 * Checks whether the machine has a network connection and whether a remote host can be reached.
 * IsInternetAvailable first checks the local network, then opens an HTTP read on a URL that is
 * looked up once, from app settings or the built-in default, and then cached.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Sollavo.Core.Diagnostics;
using Sollavo.Runtime.Properties;

namespace Sollavo.Runtime.Download
{
    public class Connectivity
    {
        static string _connectivityUrl;

        public static bool IsNetworkAvailable
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        public static bool IsInternetAvailable
        {
            get
            {
                try
                {
                    if (!IsNetworkAvailable)
                    {
                        return false;
                    }
                    using (var wc = new WebClient())
                    {
                        using (wc.OpenRead("http://" + GetConnectivityUrl()))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure counts as no internet, including timeouts, name resolution
                    // errors and HTTP error statuses, which WebClient.OpenRead raises as
                    // WebException.
                    return false;
                }
            }
        }

        internal static string GetConnectivityUrl()
        {
            if (_connectivityUrl == null)
            {
                _connectivityUrl = ConfigurationManager.AppSettings.AllKeys.Contains("ConnectivityUrl")
                    ? ConfigurationManager.AppSettings["ConnectivityUrl"]
                    : Settings.Default.ConnectivityUrl;
            }
            return _connectivityUrl;
        }
    }
}
