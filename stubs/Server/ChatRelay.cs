// Stand-in for the chat server of the chat test scene (TCPConnection): a TCP relay on 127.0.0.1. Not the real server (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Google.Protobuf;

namespace ServerStandIn
{
    /// <summary>
    /// Clients write bare protobuf ClientToServer messages (no framing); whatever one read gives is
    /// taken as its fields. A login (field 1) names the client; a simple message (field 2) is sent
    /// as it is to every other client, since ServerToClient carries it under the same field number.
    /// </summary>
    public sealed class ChatRelay : IDisposable
    {
        private const int LoginField = 1;
        private const int SimpleMessageField = 2;

        private readonly TcpListener _listener;
        private readonly List<TcpClient> _clients = new List<TcpClient>();

        /// <summary>The names the clients logged in with, in order.</summary>
        public List<string> Logins { get; } = new List<string>();

        public int Port { get; }

        private ChatRelay(TcpListener listener)
        {
            _listener = listener;
            Port = ((IPEndPoint) listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Listens on 127.0.0.1:port (0 picks a free port, see Port); dispose to stop.
        /// </summary>
        public static ChatRelay Start(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var relay = new ChatRelay(listener);
            Task.Run(relay.AcceptLoop);
            return relay;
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

                lock (_clients)
                {
                    _clients.Add(client);
                }
                _ = Task.Run(() => ReadLoop(client));
            }
        }

        private async Task ReadLoop(TcpClient client)
        {
            var buffer = new byte[64 * 1024];
            try
            {
                var stream = client.GetStream();
                while (true)
                {
                    int read = await stream.ReadAsync(buffer, 0, buffer.Length);
                    if (read <= 0)
                    {
                        break;
                    }
                    Handle(client, new CodedInputStream(buffer, 0, read));
                }
            }
            catch (Exception)
            {
            }

            lock (_clients)
            {
                _clients.Remove(client);
            }
            client.Close();
        }

        private void Handle(TcpClient sender, CodedInputStream input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                int field = WireFormat.GetTagFieldNumber(tag);
                if (WireFormat.GetTagWireType(tag) != WireFormat.WireType.LengthDelimited)
                {
                    input.SkipLastField();
                    continue;
                }

                ByteString body = input.ReadBytes();
                if (field == LoginField)
                {
                    Login(body);
                }
                else if (field == SimpleMessageField)
                {
                    Relay(sender, body);
                }
            }
        }

        private void Login(ByteString body)
        {
            // Login: name is field 1.
            var input = body.CreateCodedInput();
            string name = string.Empty;
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if (WireFormat.GetTagFieldNumber(tag) == 1)
                {
                    name = input.ReadString();
                }
                else
                {
                    input.SkipLastField();
                }
            }

            lock (Logins)
            {
                Logins.Add(name);
            }
            Console.WriteLine("[chat] login " + name);
        }

        private void Relay(TcpClient sender, ByteString body)
        {
            var message = new MemoryStream();
            var output = new CodedOutputStream(message);
            output.WriteTag(SimpleMessageField, WireFormat.WireType.LengthDelimited);
            output.WriteBytes(body);
            output.Flush();
            byte[] bytes = message.ToArray();

            TcpClient[] others;
            lock (_clients)
            {
                others = _clients.FindAll(c => c != sender).ToArray();
            }

            foreach (var other in others)
            {
                try
                {
                    other.GetStream().Write(bytes, 0, bytes.Length);
                }
                catch (Exception)
                {
                }
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            lock (_clients)
            {
                foreach (var client in _clients)
                {
                    client.Close();
                }
                _clients.Clear();
            }
        }
    }
}
