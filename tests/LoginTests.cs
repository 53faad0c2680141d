/*
 * Tests of the login and registration flow through LoginController, each against a container from
 * World.Start, with World.Serve providing the server for the span of its using block. Hear records
 * the logged in, logged out and invalid credentials signals in the order they fire. Register
 * drives a full sign-up until the game is logged in, so later tests start with an account on the
 * server. Passing the same data folder to World.Start twice stands for a relaunch on one device
 * that keeps its stored token.
 */
using System.Collections.Generic;
using GalnoRex;
using GalnoRex.Signals;
using Melvevia;
using Melvevia.Signals;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

/// <summary>The login chain (J39 to J41) through LoginController, as the game's installers bind it.</summary>
public class LoginTests
{
    private static List<string> Hear(DiContainer container)
    {
        List<string> heard = new List<string>();
        container.Resolve<LoggedInSignal>().Event += () => heard.Add("logged in");
        container.Resolve<LoggedOutSignal>().Event += () => heard.Add("logged out");
        // The message argument is dropped; only the fact that the signal fired is recorded.
        container.Resolve<InvalidCredentialsSignal>().Event += message => heard.Add("invalid credentials");
        return heard;
    }

    private static RegistrationRequest Registration(string name, string email, string pin)
    {
        return new RegistrationRequest { Username = name, Email = email, Password = pin };
    }

    /// <summary>Registers the name from the login scene (its PIN 1234) and runs until the game is logged in.</summary>
    internal static void Register(string name)
    {
        LoginController login = World.Container.Resolve<LoginController>();
        bool loggedIn = false;
        login.Login().Done(() => loggedIn = true);
        RegistrationRequest request = Registration(name, name + "@example.com", "1234");
        // FinishRegisterRequest runs only after ClaimUserName resolves, and it is this
        // registration that completes the Login promise started just above.
        login.ClaimUserName(request).Done(() => login.FinishRegisterRequest(request));
        // The name goes into the failure message so a broken Register points at the account that
        // was being made.
        Assert.True(EngineHost.RunUntil(() => loggedIn, 10f), name + " did not log in");
    }

    [Fact]
    public void RegisteringFromTheLoginSceneLogsIn()
    {
        DiContainer container = World.Start();
        LoginController login = container.Resolve<LoginController>();
        List<string> heard = Hear(container);
        bool loggedIn = false;
        using (World.Serve())
        {
            login.Login().Done(() => loggedIn = true);
            // A fresh start has no account, so Login shows the Login scene and waits there for
            // registration.
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Login", 5f));
            // The name is padded with spaces and capitalised yet passes the checks, and the
            // service ends up with alice, trimmed and in lower case.
            RegistrationRequest request = Registration(" Alice ", "alice@example.com", "1234");
            Assert.True(login.IsValidUserName(request.Username) && login.IsValidEmail(request.Email) && login.IsValidPin(request.Password));
            login.ClaimUserName(request).Done(() => login.FinishRegisterRequest(request));
            Assert.True(EngineHost.RunUntil(() => loggedIn, 10f));
        }

        Assert.Equal(new[] { "logged in" }, heard);
        Assert.True(container.Resolve<BackendService>().HasAuthToken);
        Assert.Equal("alice", container.Resolve<MelveviaService>().Username);
    }

    [Fact]
    public void InvalidRegistrationInputIsRefused()
    {
        World.Start();
        LoginController login = World.Container.Resolve<LoginController>();

        // Refused: a three-letter name, a name with inner spaces, an address without a dot after
        // the @, a five-digit PIN and one with a letter; the four-digit 1234 used elsewhere
        // passes.
        Assert.False(login.IsValidUserName("abc"));
        Assert.False(login.IsValidUserName("ab c d"));
        Assert.False(login.IsValidEmail("alice@example"));
        Assert.False(login.IsValidPin("12345"));
        Assert.False(login.IsValidPin("12a4"));
    }

    [Fact]
    public void AStoredTokenLogsInAtOnceAndLogoutForgetsBoth()
    {
        string data = World.NewDataFolder();
        using (World.Serve())
        {
            World.Start(data);
            Register("bob");

            // The second start reuses the data folder, so the token stored by Register signs in
            // without the Login scene showing.
            DiContainer second = World.Start(data);
            List<string> heard = Hear(second);
            bool loggedIn = false;
            second.Resolve<LoginController>().Login().Done(() => loggedIn = true);
            Assert.True(EngineHost.RunUntil(() => loggedIn, 10f));
            Assert.NotEqual("Login", SceneManager.GetActiveScene().name);

            // Logout returns to the Login scene and clears both the service token and the backend
            // auth token, with logged out heard after logged in.
            second.Resolve<LoginController>().Logout();
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Login", 5f));
            Assert.Equal(new[] { "logged in", "logged out" }, heard);
            Assert.False(second.Resolve<MelveviaService>().HasToken);
            Assert.False(second.Resolve<BackendService>().HasAuthToken);
        }
    }

    [Fact]
    public void ALoginThatFailsIsRefusedAndTheNextOneStartsAgain()
    {
        string data = World.NewDataFolder();
        using (World.Serve())
        {
            World.Start(data);
            Register("erik");
        }
        // Started after the Serve block ends, with the stored tokens forgotten, so this login
        // cannot succeed.
        DiContainer container = World.Start(data);
        container.Resolve<BackendService>().ForgetTokens();
        LoginController login = container.Resolve<LoginController>();

        RSG.IPromise failed = login.Login();
        Assert.False(World.Settle(failed));
        // A later Login call returns a new promise instead of the failed one, so a retry is not
        // stuck on the old failure.
        Assert.NotSame(failed, login.Login());
        Assert.Contains(Debug.Lines, line => line.StartsWith("Error: Login failed"));
    }

    [Fact]
    public void ATakenNameIsNotClaimed()
    {
        using (World.Serve())
        {
            World.Start();
            Register("fred");
            // A second start in the same server run tries to claim fred again, and that promise
            // settles as failed.
            LoginController login = World.Start().Resolve<LoginController>();
            Assert.False(World.Settle(login.ClaimUserName(Registration("fred", "fred@example.com", "1234"))));
        }
    }

    [Fact]
    public void UserNameAndPinLogInAndAWrongPinOnlyRaisesInvalidCredentials()
    {
        using (World.Serve())
        {
            World.Start();
            Register("carol");
            // The purchase is settled before the second start, so it belongs to carol's account
            // when she signs in again.
            World.Settle(World.Container.Resolve<BackendService>().BuyRewardCollection(1201, 1));

            DiContainer container = World.Start();
            LoginController login = container.Resolve<LoginController>();
            List<string> heard = Hear(container);
            bool loggedIn = false;
            login.Login().Done(() => loggedIn = true);
            // A wrong PIN raises only invalid credentials: the Login promise stays open and no
            // token is kept, neither in the service nor in PlayerPrefs.
            login.ExecuteLoginRequest(new LoginRequest { Username = "carol", Pin = "0000" });
            Assert.True(EngineHost.RunUntil(() => heard.Count > 0, 10f));
            Assert.False(container.Resolve<MelveviaService>().HasToken);
            Assert.False(PlayerPrefs.HasKey("melvevia.user.token"));

            // Given as Carol, the name still matches the account registered as carol.
            login.ExecuteLoginRequest(new LoginRequest { Username = "Carol", Pin = "1234" });
            Assert.True(EngineHost.RunUntil(() => loggedIn, 10f));
            Assert.Equal(new[] { "invalid credentials", "logged in" }, heard);
            // On another device the account signs in to its own player.
            Assert.Equal(900, container.Resolve<Common.User.PlayerController>().GetCredits());
        }
    }
}
