// Stand-in for a mail server (the demo mails that MonoGmail sends): a plain SMTP receiver on 127.0.0.1 that keeps what it receives. Not a real mail server (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace ServerStandIn
{
    /// <summary>
    /// Accepts every command (no authentication, no TLS) and keeps each mail it is given.
    /// </summary>
    public sealed class SmtpSink : IDisposable
    {
        public sealed class Mail
        {
            public string From;
            public List<string> To = new List<string>();
            /// <summary>Headers and body as sent after DATA.</summary>
            public string Data;
        }

        private readonly TcpListener _listener;

        public List<Mail> Mails { get; } = new List<Mail>();

        public int Port { get; }

        private SmtpSink(TcpListener listener)
        {
            _listener = listener;
            Port = ((IPEndPoint) listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Listens on 127.0.0.1:port (0 picks a free port, see Port); dispose to stop.
        /// </summary>
        public static SmtpSink Start(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var sink = new SmtpSink(listener);
            Task.Run(sink.AcceptLoop);
            return sink;
        }

        private async Task AcceptLoop()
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
                _ = Task.Run(() => Session(client));
            }
        }

        private void Session(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                    writer.WriteLine("220 127.0.0.1 stand-in SMTP");
                    var mail = new Mail();
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                        if (command == "MAIL")
                        {
                            mail = new Mail { From = Address(line) };
                            writer.WriteLine("250 OK");
                        }
                        else if (command == "RCPT")
                        {
                            // RCPT is accepted even before any MAIL, where a standard SMTP server
                            // answers 503 (bad sequence of commands).
                            mail.To.Add(Address(line));
                            writer.WriteLine("250 OK");
                        }
                        else if (command == "DATA")
                        {
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            var data = new StringBuilder();
                            while ((line = reader.ReadLine()) != null && line != ".")
                            {
                                data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                            }
                            mail.Data = data.ToString();
                            lock (Mails)
                            {
                                Mails.Add(mail);
                            }
                            writer.WriteLine("250 OK");
                        }
                        else if (command == "QUIT")
                        {
                            writer.WriteLine("221 Bye");
                            return;
                        }
                        else
                        {
                            // Any other command gets 250, including ones a standard SMTP server
                            // would reject with 500 as unknown. RSET also lands here and leaves
                            // the current mail as it is, where SMTP would discard it; only a new
                            // MAIL starts a fresh one.
                            writer.WriteLine("250 OK");
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private static string Address(string line)
        {
            int start = line.IndexOf('<');
            int end = line.IndexOf('>');
            return start >= 0 && end > start ? line.Substring(start + 1, end - start - 1) : line.Substring(line.IndexOf(':') + 1).Trim();
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
