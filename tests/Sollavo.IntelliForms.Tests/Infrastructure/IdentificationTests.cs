/*
 * Checks machine identification: DeviceIdProvider hashes the hardware strings from a SystemInfo,
 * and ExternalAddressResolver and MachineInfoProvider fetch the external address over HTTP.
 * AddressService runs a local HttpListener on Prefix that replies with a fixed status and body,
 * and FixedSystemInfo supplies fixed hardware strings. The success test compares the device id and
 * the parsed address, port and timestamp. The failure test expects loopback with an empty port,
 * and FailedDeviceId for blank hardware.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Sollavo.Infrastructure.Identification;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Infrastructure
{
    /// <summary>
    /// The device id and the external address that make up the machine info.
    /// The address look-up answers from a stand-in on 127.0.0.1, where 008's settings point.
    /// </summary>
    public class IdentificationTests
    {
        /// <summary>
        /// The listener binds this address; both tests use the same port, and the assembly runs its
        /// tests one at a time, so the two listeners never overlap.
        /// </summary>
        private const string Prefix = "http://127.0.0.1:47811/";

        /// <summary>
        /// Overrides only the two hardware queries, so the device id is built from known strings.
        /// </summary>
        private class FixedSystemInfo : SystemInfo
        {
            private readonly string _uuid;
            private readonly string _driveId;

            public FixedSystemInfo(string uuid, string driveId)
            {
                _uuid = uuid;
                _driveId = driveId;
            }

            public override string GetComputerSystemProductUuid() => _uuid;
            public override string GetDriveId() => _driveId;
        }

        /// <summary>
        /// Answers every request with the given status and body until disposed.
        /// </summary>
        private sealed class AddressService : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public AddressService(HttpStatusCode status, string body)
            {
                _listener.Prefixes.Add(Prefix);
                _listener.Start();
                // The loop runs on a background task; when Dispose closes the listener,
                // GetContextAsync throws and the catch ends the loop.
                Task.Run(async () =>
                {
                    while (_listener.IsListening)
                    {
                        HttpListenerContext context;
                        try { context = await _listener.GetContextAsync(); }
                        catch (Exception) { return; }
                        // The same body and status go out for every request, including the error
                        // status in the failure test.
                        var bytes = Encoding.UTF8.GetBytes(body);
                        context.Response.StatusCode = (int)status;
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                });
            }

            public void Dispose() => _listener.Close();
        }

        /// <summary>
        /// Port is a JSON string and is compared as a string; TimeStamp carries a Z suffix, so it
        /// parses with a zero offset.
        /// </summary>
        private const string Answer = "{\"IpAddress\":\"203.0.113.7\",\"Port\":\"5050\",\"TimeStamp\":\"2026-01-02T03:04:05Z\",\"IsPrivateIpAddress\":false}";

        [Fact]
        public void MachineInfoHoldsTheDeviceHashAndTheResolvedAddress()
        {
            using (new AddressService(HttpStatusCode.OK, Answer))
            {
                var deviceIds = new DeviceIdProvider(new FixedSystemInfo("UUID-1", "DRIVE-9"));
                // The expected id is the SHA-1 of the UUID and the drive id joined with no
                // separator ("UUID-1DRIVE-9"), written as lowercase hex.
                var expectedId = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes("UUID-1DRIVE-9"))).ToLowerInvariant();

                // The first look-up runs at once; the next would come after the settings' interval.
                var provider = new MachineInfoProvider(deviceIds, new WcfIpResolver());

                // Checked straight after construction, so Current must already hold the first
                // look-up's result.
                Assert.Equal(expectedId, provider.Current.DeviceId);
                Assert.Equal(IPAddress.Parse("203.0.113.7"), provider.Current.IpAddress);
                Assert.Equal(new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero), provider.Current.IpTimeStamp);

                // The resolver used alone returns the same address, along with the port.
                var address = new ExternalAddressResolver().GetTimestampedAddressInfoAsync().Result;
                Assert.Equal("5050", address.Value.Port);
                Assert.Equal(IPAddress.Parse("203.0.113.7"), address.Value.IpAddress);
            }
        }

        [Fact]
        public void AFailedLookupGivesLoopbackAndBlankHardwareGivesTheFailedId()
        {
            using (new AddressService(HttpStatusCode.InternalServerError, "down"))
            {
                var address = new ExternalAddressResolver().GetTimestampedAddressInfoAsync().Result;
                // A failed response gives loopback and an empty port, not an exception.
                Assert.Equal(IPAddress.Loopback, address.Value.IpAddress);
                Assert.Equal(string.Empty, address.Value.Port);
            }

            // Both null strings and blank strings (" " and "") give FailedDeviceId rather than a
            // hash.
            Assert.Equal(DeviceIdProvider.FailedDeviceId, new DeviceIdProvider(new FixedSystemInfo(null, null)).GetUuid());
            Assert.Equal(DeviceIdProvider.FailedDeviceId, new DeviceIdProvider(new FixedSystemInfo(" ", "")).GetUuid());
        }
    }
}
