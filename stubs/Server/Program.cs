// Stand-in for the servers the game talks to over HTTP: one HttpListener on 127.0.0.1, the routes of every service in one table.
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        /// <summary>Serves until the process is stopped (Ctrl+C). The port is the first argument (5080 when none is given).</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            using (Start(port))
            {
                Console.WriteLine("Serving on http://127.0.0.1:" + port + "/ (Ctrl+C stops)");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>Starts every service with fresh state on 127.0.0.1 at the port; disposing the result stops it.</summary>
        public static Listener Start(int port)
        {
            GameServer game = new GameServer();
            Route[] routes =
            {
                // The game server (GameServer.cs) and the backend config on its CDN.
                new Route("GET", "/cdn/config", game.Config),
                new Route("GET", "/api/v1/information/country-code", game.CountryCode),
                new Route("POST", "/api/v1/auth/authenticate/melvevia", game.AuthenticateFromMelvevia),
                new Route("POST", "/api/v1/auth/authenticate/anonymous", game.AuthenticateAnonymous),
                new Route("POST", "/api/v1/auth/verify", game.Verify),
                new Route("GET", "/api/v1/players/me", game.Me),
                new Route("POST", "/api/v1/players/me", game.Command),
            };
            return new Listener(port, routes);
        }
    }
}
