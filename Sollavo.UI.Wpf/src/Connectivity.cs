/*
 * Checks whether the machine has a network and whether a configured host answers over HTTP. The
 * host comes from the ConnectivityUrl app setting if present, else the compiled default, and is
 * cached after the first lookup.
 */
using Sollavo.UI.Wpf.Properties;
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace Sollavo.UI.Wpf
{
    class Connectivity
    {
        static string _connectivityUrl;

        internal static bool IsNetworkAvailable => NetworkInterface.GetIsNetworkAvailable();
        internal static bool IsInternetAvailable
        {
            get
            {
                try
                {
                    if (!IsNetworkAvailable) return false;

                    using (var client = new WebClient())
                    using (client.OpenRead("http://"+ GetConnectivityUrl()))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    // Any failure, including DNS errors, timeouts or error status codes, counts as
                    // offline.
                    return false;
                }
            }
        }

        internal static string GetConnectivityUrl()
        {
            if (_connectivityUrl == null)
            {
                _connectivityUrl = ConfigurationManager.AppSettings.AllKeys.Contains("ConnectivityUrl") ? ConfigurationManager.AppSettings["ConnectivityUrl"] : Settings.Default.ConnectivityUrl;
            }

            return _connectivityUrl;
        }
    }
}
