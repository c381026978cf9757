// Stand-in for the game's two servers (the game API and the account/shop API): the console program. Not the real servers (see README.md).
using System;
using System.Threading;

namespace ServerStandIn
{
    public static class Program
    {
        /// <summary>
        /// dotnet run --project stubs/Server [port]   (default 5080); Ctrl+C stops it. The chat relay
        /// listens on 8111 (TCPConnection's port) and the SMTP receiver on 2525.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using (ServerStub.Start(port))
            using (ChatRelay.Start(8111))
            using (SmtpSink.Start(2525))
            {
                Console.WriteLine("Server stand-in listening on http://127.0.0.1:" + port + "/ (set API_HOST=http://127.0.0.1:" + port + ")");
                Console.WriteLine("Chat relay on 127.0.0.1:8111, SMTP receiver on 127.0.0.1:2525");
                stop.Wait();
            }
        }
    }
}
