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
            AccountService accounts = new AccountService();
            ContentHost content = new ContentHost();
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
                // The account service (AccountService.cs), its legal pages and its outbox.
                new Route("POST", "/core/api/1/identity", accounts.Register),
                new Route("POST", "/core/api/1/identity/password", accounts.SetPassword),
                new Route("GET", "/core/api/1/identity/password_reset_token", accounts.RedeemResetToken),
                new Route("POST", "/core/api/1/cn/identity/password_reset_token", accounts.SendResetToken),
                new Route("POST", "/core/api/1/cn/identity/request_username", accounts.SendUserNames),
                new Route("POST", "/core/api/1/cn/user/check_email", accounts.CheckEmail),
                new Route("POST", "/core/api/1/user", accounts.AddProfile),
                new Route("GET", "/core/api/1/user", accounts.User),
                new Route("POST", "/core/api/1/user/login", accounts.Login),
                new Route("POST", "/core/api/1/user/attributes", accounts.SetAttributes),
                new Route("GET", "/core/api/1/user/unaccepted_legaldocs", accounts.UnacceptedLegalDocs),
                new Route("POST", "/core/api/1/user/email/regenerate_confirmation_code", accounts.RegenerateConfirmationCode),
                new Route("POST", "/core/api/1/magiswords/emailconf/confirm", accounts.ConfirmEmail),
                new Route("POST", "/core/api/1/magiswords/emailconf/resend", accounts.ResendConfirmationCode),
                new Route("GET", "/core/api/1/legaldocs/required", accounts.RequiredLegalDocs),
                new Route("GET", "/legal/{doc}", accounts.LegalPage),
                new Route("GET", "/outbox", accounts.Outbox),
                new Route("GET", "/namegen/api/1/displayname", accounts.DisplayName),
                new Route("PUT", "/namegen/api/1/displayname", accounts.SetDisplayName),
                new Route("GET", "/namegen/api/1/displayname/all/{language}", accounts.AllNames),
                new Route("GET", "/namegen/api/1/displayname/unique/{language}", accounts.UniqueName),
                new Route("GET", "/namegen/api/1/displayname/namelocales", accounts.NameLocales),
                new Route("GET", "/preferences/api/1/preferences", accounts.AllPreferences),
                new Route("PUT", "/preferences/api/1/preferences", accounts.PutAllPreferences),
                new Route("GET", "/preferences/api/1/preferences/{collection}", accounts.Preferences),
                new Route("PUT", "/preferences/api/1/preferences/{collection}", accounts.PutPreferences),
                new Route("PUT", "/preferences/api/1/preferences/{collection}/{item}", accounts.PutPreferenceItem),
                new Route("DELETE", "/preferences/api/1/preferences/{collection}/{item}", accounts.DeletePreferenceItem),
                new Route("GET", "/statestorage/api/1/state", accounts.State),
                new Route("PUT", "/statestorage/api/1/state", accounts.PutState),
                new Route("DELETE", "/statestorage/api/1/state", accounts.DeleteState),
                // The content host (ContentHost.cs): the content files with their sync stamps, and the uploads.
                new Route("GET", "/cdn/content-api/*", content.Content),
                new Route("GET", "/cdn/*", content.Upload),
            };
            return new Listener(port, routes);
        }
    }
}
