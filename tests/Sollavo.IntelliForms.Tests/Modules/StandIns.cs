using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Sollavo.Runtime.Download;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Modules
{
    /// <summary>
    /// The tests that set the process's default web proxy or talk to stand-ins run one at a time.
    /// </summary>
    [CollectionDefinition(Name)]
    public class WebCollection
    {
        public const string Name = "Modules: proxy and downloads";
    }

    /// <summary>
    /// A plain HTTP/1.1 server on 127.0.0.1 standing in for the outside servers (alerts server,
    /// download-test server, firewall proxy). Each request's head (request line and headers) goes
    /// to the answer function, which gives the status line, extra headers and body; every head is
    /// kept in Requests. It speaks raw TCP so that a proxy's absolute request lines reach it too.
    /// </summary>
    internal sealed class HttpServerStandIn : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Func<string, (string Status, string Headers, byte[] Body)> _answer;

        public HttpServerStandIn(Func<string, (string Status, string Headers, byte[] Body)> answer)
        {
            _answer = answer;
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            Task.Run(ServeAsync);
        }

        public int Port { get; }

        public Uri Url => new Uri($"http://127.0.0.1:{Port}/");

        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        private async Task ServeAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Answer(client));
            }
        }

        private async Task Answer(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var head = new List<byte>();
                var buffer = new byte[1];
                while (!EndsWithBlankLine(head) && await stream.ReadAsync(buffer, 0, 1) == 1)
                    head.Add(buffer[0]);

                var text = Encoding.ASCII.GetString(head.ToArray());
                Requests.Enqueue(text);
                var (status, headers, body) = _answer(text);
                var response = $"HTTP/1.1 {status}\r\n{headers}Content-Length: {body.Length}\r\nConnection: close\r\n\r\n";
                var bytes = Encoding.ASCII.GetBytes(response);
                await stream.WriteAsync(bytes, 0, bytes.Length);
                await stream.WriteAsync(body, 0, body.Length);
            }
        }

        private static bool EndsWithBlankLine(List<byte> head)
        {
            var n = head.Count;
            return n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n';
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }

    /// <summary>
    /// The server list that the program reads from its server info file, here a fixed list.
    /// </summary>
    internal sealed class ServerList : IServerInfo
    {
        private readonly string[] _servers;

        public ServerList(params string[] servers)
        {
            _servers = servers;
        }

        public IEnumerable<string> Servers(string year) => _servers;

        public string Server(string year, string type) => _servers.Length == 0 ? null : _servers[0];
    }
}
