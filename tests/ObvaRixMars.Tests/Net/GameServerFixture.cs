/*
 * Starts a local game server on a free loopback port and points the game's server setting at it
 * through an environment variable. Dispose stops the server and clears that variable. PointAt can
 * also be used alone, for example to aim at a port where nothing listens. Await lets a test wait
 * synchronously on a reactive stream by running the player loop.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using ObvaRix.Mars.Settings;
using UnityEngine;

namespace ObvaRix.Mars.Net.Tests
{
    /// <summary>
    /// The GameServer stand-in on a free port, with the game's settings pointed at it.
    /// </summary>
    public sealed class GameServerFixture : IDisposable
    {
        public GameServerFixture(string minVersion = "1.0", TextWriter log = null)
        {
            Server = Server.Start(FreePort(), minVersion, log);
            PointAt(Server.Url);
        }

        public Server Server { get; }

        public void Dispose()
        {
            Server.Dispose();
            Environment.SetEnvironmentVariable(Servers.MetaServersSetting, null);
        }

        public static void PointAt(string url)
        {
            Environment.SetEnvironmentVariable(Servers.MetaServersSetting, url);
            Servers.Instance.Initialize();
        }

        public static int FreePort()
        {
            // Port 0 makes the system pick a free port. The listener is stopped at once, so the
            // port is only likely to be free when the server binds it, not reserved.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Runs the player loop until the stream ends; its values and error are those handed on
        /// on the main thread.
        /// </summary>
        public static (T value, Exception error) Await<T>(IObservable<T> stream)
        {
            var value = default(T);
            Exception error = null;
            var done = false;
            var thread = Thread.CurrentThread;
            var offThread = false;
            UniRx.ObservableExtensions.Subscribe(stream,
                v =>
                {
                    // Notes whether any value or error arrived off the test's thread; in that case
                    // Await throws instead of returning the result.
                    offThread |= Thread.CurrentThread != thread;
                    value = v;
                },
                e =>
                {
                    offThread |= Thread.CurrentThread != thread;
                    error = e;
                    done = true;
                },
                () => done = true);
            // The wait is capped at ten seconds; a stream that has not ended by then makes Await
            // throw "no answer".
            var until = DateTime.UtcNow.AddSeconds(10);
            PlayerLoop.Run(() => done || DateTime.UtcNow > until);
            if (!done || offThread)
            {
                throw new InvalidOperationException(done ? "handed on off the main thread" : "no answer");
            }

            return (value, error);
        }
    }
}
