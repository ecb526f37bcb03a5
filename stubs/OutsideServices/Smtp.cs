// Stands in for the SMTP server (SendGrid by default) that SOLLAVO.Core.Net.Mail sends through: it
// takes plain SMTP on 127.0.0.1 (no TLS, no AUTH offered) and writes each message, as received, to
// <folder>/<time>-<n>.eml.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace OutsideServices
{
    public static class Smtp
    {
        private static int count;

        public static void Start(int port, string folder)
        {
            Directory.CreateDirectory(folder);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => Serve(client, folder));
                }
            });
        }

        private static void Serve(TcpClient client, string folder)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 localhost SMTP stand-in");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                    // Each of these six commands gets 250 whatever its arguments or order, so DATA
                    // is accepted even with no MAIL or RCPT before it, where an RFC 5321 server
                    // answers 503 for a bad sequence of commands.
                    if (command == "EHLO" || command == "HELO" || command == "MAIL" || command == "RCPT" || command == "RSET" || command == "NOOP")
                        writer.WriteLine("250 OK");
                    else if (command == "DATA")
                    {
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var message = new StringBuilder();
                        // If the connection closes before the lone dot, the partial message is
                        // still written to a file, where RFC 5321 has an unfinished mail
                        // transaction dropped.
                        while ((line = reader.ReadLine()) != null && line != ".")
                            message.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                        string name = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Interlocked.Increment(ref count) + ".eml";
                        File.WriteAllText(Path.Combine(folder, name), message.ToString());
                        writer.WriteLine("250 OK queued as " + name);
                    }
                    else if (command == "QUIT")
                    {
                        writer.WriteLine("221 Bye");
                        return;
                    }
                    else
                        writer.WriteLine("502 Command not implemented");
                }
            }
        }
    }
}
