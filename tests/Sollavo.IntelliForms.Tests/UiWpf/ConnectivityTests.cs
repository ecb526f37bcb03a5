/*
 * Connectivity.IsInternetAvailable is checked against the address from GetConnectivityUrl. One
 * test serves that address with an HttpListener that answers ok; the other expects false while
 * nothing listens there.
 */
using System.Net;
using System.Threading.Tasks;
using Sollavo.UI.Wpf;
using Xunit;

namespace Sollavo.IntelliForms.Tests.UiWpf
{
    /// <summary>
    /// The connectivity check opens the address of its ConnectivityUrl setting, which points at
    /// this machine (127.0.0.1); the test serves or leaves that address.
    /// </summary>
    public class ConnectivityTests
    {
        [Fact]
        public async Task InternetIsAvailableWhenTheSettingsAddressAnswers()
        {
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://" + Connectivity.GetConnectivityUrl());
                listener.Start();
                // Serves one request, answers ok and returns the path that was asked for.
                var serving = Task.Run(async () =>
                {
                    var context = await listener.GetContextAsync();
                    var body = System.Text.Encoding.ASCII.GetBytes("ok");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                    return context.Request.Url.AbsolutePath;
                });

                Assert.True(Connectivity.IsInternetAvailable);
                // Waits at most ten seconds for the served request, so a check that never called
                // the listener fails instead of hanging.
                Assert.Same(serving, await Task.WhenAny(serving, Task.Delay(10000)));
                // The check requested the root path of the address.
                Assert.Equal("/", await serving);
            }
        }

        [Fact]
        public void InternetIsNotAvailableWhenNothingAnswersAtTheSettingsAddress()
        {
            Assert.StartsWith("127.0.0.1:", Connectivity.GetConnectivityUrl());
            Assert.False(Connectivity.IsInternetAvailable);
        }
    }
}
