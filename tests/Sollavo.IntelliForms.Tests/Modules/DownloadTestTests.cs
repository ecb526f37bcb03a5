/*
 * Drives DownloadTestViewModel against a local HttpServerStandIn and reads back its status,
 * progress, size, time and rate. RunAsync executes StartDownloadTest and waits, up to 30 seconds,
 * for a DownloadStatus change made while TestInProgress is false, which marks the end of the test.
 * The successful case gives two servers, and only the first is asked. A 404 leaves progress at 0
 * and the size empty, and an empty server list gives its error at once, without waiting.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Sollavo.IntelliForms.About;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Modules
{
    /// <summary>
    /// 009: About's download test fetches IF_Download_Test_File.aaa from the first server of the
    /// server list and reports time, size and rate.
    /// </summary>
    [Collection(WebCollection.Name)]
    public class DownloadTestTests
    {
        private static async Task<DownloadTestViewModel> RunAsync(ServerList servers)
        {
            var test = new DownloadTestViewModel(servers);
            var finished = new TaskCompletionSource<bool>();
            // Subscribed before Execute so an early status change is not missed; TrySetResult
            // ignores any later one.
            test.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "DownloadStatus" && !test.TestInProgress)
                    finished.TrySetResult(true);
            };

            test.StartDownloadTest.Execute();
            // Throws TimeoutException after 30 seconds rather than blocking the run.
            await finished.Task.WaitAsync(TimeSpan.FromSeconds(30));
            return test;
        }

        [Fact]
        public async Task TheTestFileOfTheFirstServerIsTimedAndMeasured()
        {
            // 300 × 1024 bytes, which the view model shows as 300 KB.
            var file = new byte[300 * 1024];
            using var server = new HttpServerStandIn(head => head.StartsWith("GET /IF/IF_Download_Test_File.aaa ")
                ? ("200 OK", "Content-Type: application/octet-stream\r\n", file)
                : ("404 Not Found", "", new byte[0]));

            // Url ends with a slash, so appending IF/ gives the folder of the test file; the
            // second address is never asked, as the single recorded request shows.
            var test = await RunAsync(new ServerList(server.Url + "IF/", "http://127.0.0.1:9/unused/"));

            Assert.Equal("Test Complete.", test.DownloadStatus);
            Assert.Equal(100, test.DownloadProgress);
            Assert.Equal("300 KB", test.FileSize);
            Assert.EndsWith(" seconds", test.TotalTime);
            Assert.EndsWith(" KB/Sec", test.DownloadRate);
            Assert.Single(server.Requests);
        }

        [Fact]
        public async Task AFailedDownloadOrNoServerSaysSo()
        {
            using var server = new HttpServerStandIn(head => ("404 Not Found", "", new byte[0]));

            var failed = await RunAsync(new ServerList(server.Url.ToString()));
            Assert.Equal("Test failed. Please check your internet connection.", failed.DownloadStatus);
            Assert.Equal(0, failed.DownloadProgress);
            Assert.Equal(string.Empty, failed.FileSize);

            // With no servers the status is already set when Execute returns, so it is read
            // without waiting.
            var none = new DownloadTestViewModel(new ServerList());
            none.StartDownloadTest.Execute();
            Assert.Equal("There was an error attempting to contact the server.", none.DownloadStatus);
        }
    }
}
