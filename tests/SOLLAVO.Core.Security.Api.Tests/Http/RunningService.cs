/*
 * Starts the built service as a child dotnet process on a loopback port, against a database made
 * for this fixture, and waits until it answers. It then seeds a company, an owner user and their
 * link, and signs the owner in. Tests reach the service through Send, which posts JSON or issues a
 * GET and parses the answer, and through Create, List and Read built on it; Create and List fail
 * the test with the response attached. The process's output and error lines are gathered in log
 * under a lock, because their handlers run on other threads. Dispose kills the process tree and
 * drops the database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using Xunit;

namespace SOLLAVO.Core.Security.Api.Tests.Http
{
    /// <summary>
    /// The web service as it runs: its Program started (dotnet SOLLAVO.Core.Security.Api.dll
    /// --urls) on a free port of 127.0.0.1 against a new PostgreSQL database, which is dropped at
    /// the end. SOLLAVO_TEST_POSTGRES may name the server (default: the role that .ci/postgres
    /// makes on 127.0.0.1:5432). A company and a user are made over HTTP and the user signed in
    /// through the sign-in stand-in (header X-SignIn-User); later calls carry only the session
    /// cookie.
    /// </summary>
    public sealed class RunningService : IDisposable
    {
        private readonly Process process;
        private readonly StringBuilder log = new StringBuilder();
        /// <summary>
        /// server is the connection string without a database; database is the name made for this
        /// fixture.
        /// </summary>
        private readonly string server, database;

        public HttpClient SignedIn { get; }
        public HttpClient Anonymous { get; }
        public string CompanyKey { get; }

        public RunningService()
        {
            server = Environment.GetEnvironmentVariable("SOLLAVO_TEST_POSTGRES") ?? "Host=127.0.0.1;Port=5432;Username=sollavo;Password=sollavo";
            // "sollavo_test_" plus 12 hex digits, so separate runs never share a database.
            database = "sollavo_test_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            string dll = ServiceAssembly();
            // Port 0 lets the operating system choose a free port; the listener is stopped at once
            // so the service can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = Path.GetDirectoryName(dll), RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(dll);
            start.ArgumentList.Add("--urls");
            start.ArgumentList.Add("http://127.0.0.1:" + port);
            // ASP.NET configuration reads the double underscore as ":", so the service gets
            // ConnectionStrings:SOLLAVOCoreSecurityContext with the new database name appended.
            start.Environment["ConnectionStrings__SOLLAVOCoreSecurityContext"] = server + ";Database=" + database;
            process = Process.Start(start);
            // Handlers are attached before BeginOutputReadLine so no line is missed.
            process.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            var baseAddress = new Uri("http://127.0.0.1:" + port + "/SOLLAVOCoreSecurity/");
            Anonymous = new HttpClient() { BaseAddress = baseAddress };
            // Seeding needs the service to be up, so the wait comes before the first Create.
            WaitUntilAnswering();

            // These creates go through the anonymous client, since no user is signed in yet.
            CompanyKey = Create(Anonymous, "secCompanies", new { Name = "Tenant " + database });
            string user = Create(Anonymous, "secUsers", new { UserName = "owner", Email = "owner@example.org", FirstName = "Owner", LastName = "Tests" });
            Create(Anonymous, "secUserCompanies", new { GuidUser = user, GuidCompany = CompanyKey });
            SignedIn = SignIn("owner");
        }

        /// <summary>A client of its own, with the user signed in through the stand-in.</summary>
        public HttpClient SignIn(string userName)
        {
            // Each client gets its own CookieContainer, so signing in another user leaves the
            // SignedIn session as it was.
            var client = new HttpClient(new HttpClientHandler() { CookieContainer = new CookieContainer() }) { BaseAddress = Anonymous.BaseAddress };
            var signIn = new HttpRequestMessage(HttpMethod.Get, "Values/Puff");
            signIn.Headers.Add("X-SignIn-User", userName);
            // Throws if the sign-in request does not succeed.
            client.SendAsync(signIn).Result.EnsureSuccessStatusCode();
            return client;
        }

        private void WaitUntilAnswering()
        {
            // 120 tries with 500 ms pauses, about a minute; a process that has exited ends the
            // wait early, and the captured log goes into the exception.
            for (int i = 0; i < 120; i++)
            {
                if (process.HasExited) break;
                try
                {
                    // Before the service listens, connection failures surface from .Result as
                    // AggregateException and are retried.
                    if (Anonymous.GetAsync("Values/Puff").Result.IsSuccessStatusCode) return;
                }
                catch (AggregateException) { }
                System.Threading.Thread.Sleep(500);
            }
            throw new InvalidOperationException("The service did not start:\n" + Log);
        }

        public string Log { get { lock (log) return log.ToString(); } }

        /// <summary>The answer's status code and JSON body.</summary>
        public (HttpStatusCode Code, JObject Body) Send(HttpClient client, string path, object body = null)
        {
            // A null body sends a GET; otherwise the body is posted as JSON.
            var response = body == null ? client.GetAsync(path).Result
                : client.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
            string text = response.Content.ReadAsStringAsync().Result;
            // A body that does not start with "{", e.g. empty or plain text, is wrapped as
            // {"text": ...} so callers always get a JObject.
            return (response.StatusCode, text.StartsWith("{") ? JObject.Parse(text) : new JObject() { ["text"] = text });
        }

        /// <summary>Create through the controller; the new row's key.</summary>
        public string Create(HttpClient client, string controller, object item)
        {
            var (code, body) = Send(client, controller + "/Create", new { Item = item, ReturnType = "key" });
            // The message carries the status code, the body and the service's log, to explain a
            // failed setup.
            Assert.True((string)body["status"] == "success", controller + " Create: " + code + " " + body + "\n" + Log);
            return (string)body["data"];
        }

        public JArray List(string controller, string filter)
        {
            // Always the first page of up to 20 rows, through the SignedIn session.
            var (_, body) = Send(SignedIn, controller + "/Get?pageSize=20&page=1&filter=" + Uri.EscapeDataString(filter));
            Assert.True((string)body["status"] == "success", controller + " Get: " + body);
            return (JArray)body["data"];
        }

        public JObject Read(string controller, string key)
        {
            // Null when data is missing or is not a JSON object.
            return Send(SignedIn, controller + "/Get/" + key).Body["data"] as JObject;
        }

        private static string ServiceAssembly()
        {
            // tests/SOLLAVO.Core.Security.Api.Tests/bin/<Configuration>/<tfm>/ → 005's own output.
            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = output;
            while (root != null && !File.Exists(Path.Combine(root.FullName, "Sollavo.sln"))) root = root.Parent;
            // Walks up from the test output to the folder holding Sollavo.sln, then takes the
            // service's bin under the same configuration and target-framework folder names.
            return Path.Combine(root.FullName, "SOLLAVO.Core.Security.Api", "bin", output.Parent.Name, output.Name, "SOLLAVO.Core.Security.Api.dll");
        }

        public void Dispose()
        {
            // Kill(true) also ends child processes; waiting for exit before the drop lets the
            // service's connections close first.
            if (!process.HasExited) process.Kill(true);
            process.WaitForExit();
            using (var connection = new NpgsqlConnection(server + ";Database=postgres"))
            {
                connection.Open();
                // Runs from the postgres database, since the one being dropped can't be dropped
                // from a connection to itself; WITH (FORCE) ends sessions still attached, and IF
                // EXISTS keeps Dispose from failing when the database was never made.
                using (var drop = new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + database + "\" WITH (FORCE)", connection))
                    drop.ExecuteNonQuery();
            }
        }
    }
}
