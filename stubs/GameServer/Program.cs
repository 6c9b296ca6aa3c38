// Stand-in of the HTTP game server (not a rebuild): `dotnet GameServer.dll PORT [--min-version V]` answers the
// game's requests on http://127.0.0.1:PORT/ until it is stopped.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("usage: GameServer PORT [--min-version VERSION]");
                return 2;
            }

            var minVersion = "0";
            for (var i = 1; i + 1 < args.Length; i++)
            {
                if (args[i] == "--min-version")
                {
                    minVersion = args[i + 1];
                }
            }

            using (var server = Server.Start(port, minVersion, Console.Out))
            {
                Console.WriteLine($"GameServer stand-in on {server.Url} (min version {minVersion})");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
                stop.Wait();
            }

            return 0;
        }
    }
}
