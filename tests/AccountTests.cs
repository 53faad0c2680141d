/*
 * Drives the account flows end to end against the local server that World.Serve runs:
 * registration, login, PIN and name recovery by mail, mail confirmation, legal documents, country
 * detection, display names, preferences and state. Each test builds a fresh container with
 * World.Start, resolves MelveviaService and its controllers from it, and reads promise results
 * through Settle. Calls made outside a using of World.Serve find no server, which the offline
 * tests rely on. LastMail reads the mails the service sends back from the server's outbox. Tests
 * that change CurrentUICulture put it back in a finally block, so later tests on the thread see
 * the original culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using Common;
using GalnoRex;
using GalnoRex.Content;
using Melvevia;
using Melvevia.Response;
using Melvevia.Signals;
using RestSharp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static World;

public class AccountTests
{
    /// <summary>The text of the last mail of the subject that the account service sent to the address.</summary>
    private static string LastMail(string address, string subject)
    {
        // Fetches every mail queued for the address as a JSON array and keeps the last one whose
        // subject matches, so after a resend the newest code wins. Last throws
        // InvalidOperationException when no mail has that subject, which fails the test. The
        // address is escaped because it holds an @ sign, and .Result blocks until the reply
        // arrives.
        using (HttpClient http = new HttpClient())
        {
            string outbox = http.GetStringAsync("http://127.0.0.1:" + World.Port + "/outbox?to=" + Uri.EscapeDataString(address)).Result;
            return JsonDocument.Parse(outbox).RootElement.EnumerateArray()
                .Last(mail => mail.GetProperty("subject").GetString() == subject).GetProperty("text").GetString();
        }
    }

    /// <summary>The registration steps up to the profile, as LoginController.ClaimUserName and FinishRegisterRequest take them.</summary>
    private static void Register(DiContainer container, string name, string email, string pin)
    {
        MelveviaService melvevia = container.Resolve<MelveviaService>();
        // The first password is a throwaway 32-character hex string from Guid format N. The PIN
        // the tests log in with is set right after through UpdatePassword, against the lowercased
        // name; the first test expects Username "alice" after registering "Alice".
        Settle(melvevia.Register(name, Guid.NewGuid().ToString("N")));
        Assert.True(Settle(melvevia.UpdatePassword(name.ToLower(), pin)));
        // The country the detector reports picks the legal documents, and both go into the profile
        // with the fixed language "en". Against the local server this country is US, so the
        // profile accepts the US English documents.
        string country = Settle(container.Resolve<ICountryDetector>().DetectCountry());
        IEnumerable<RequiredLegalDocRequest> docs = Settle(container.Resolve<CoppaMailController>().GetRequiredLegalDoc(country));
        Settle(melvevia.CreateProfile(email, country, "en", docs));
    }

    [Fact]
    public void RegisteringCreatesTheIdentityAndProfileThatSignInToTheGameServer()
    {
        DiContainer container = World.Start();
        MelveviaService melvevia = container.Resolve<MelveviaService>();
        using (World.Serve())
        {
            Register(container, "Alice", "alice@example.com", "1234");
            Assert.True(melvevia.IsLoggedIn);
            // The token from the account service must also be accepted by the game server.
            Assert.NotNull(Settle(container.Resolve<BackendService>().AuthenticateFromMelvevia(melvevia.Token)));
            UserResponseVO user = Settle(melvevia.GetUser());

            Assert.Equal("alice", melvevia.Username);
            Assert.Equal("alice@example.com", user.userProfileResponses.magiswords.attributes["contact_email"]);
            // The accepted documents are exactly the ones Register fetched for the detected
            // country, in that order, so none remain to be accepted.
            Assert.Equal(new[] { "TERMS_EN_US", "PRIVACY_EN_US" }, user.userProfileResponses.magiswords.acceptedLegalDocumentResponses.Select(d => d.docName));
            Assert.True(Settle(container.Resolve<CoppaMailController>().HasAcceptedLegalDocs()));
            Assert.Empty(Settle(melvevia.GetUnacceptedLegalDocs()).acceptanceOptions);
        }
    }

    [Fact]
    public void ATakenNameRaisesItsSignalAndKeepsNoToken()
    {
        DiContainer container = World.Start();
        MelveviaService melvevia = container.Resolve<MelveviaService>();
        List<string> heard = new List<string>();
        container.Resolve<IdentityAlreadyInUseSignal>().Event += message => heard.Add(message);
        using (World.Serve())
        {
            // The second name differs from the first only in case, so it collides with bob. The
            // failed call gives null and fires the signal with the server's message. It also
            // leaves no token behind, in memory or under the PlayerPrefs key, not even the one the
            // first registration got.
            Settle(melvevia.Register("bob", "secret"));
            Assert.Null(Settle(melvevia.Register("Bob", "other")));
        }

        Assert.Equal(new[] { "This name has already been taken. Please try a different name." }, heard);
        Assert.False(melvevia.HasToken);
        Assert.False(PlayerPrefs.HasKey("melvevia.user.token"));
    }

    [Fact]
    public void LoggingInWithTheRightPinKeepsTheTokenForTheNextSessionAndAWrongPinClearsIt()
    {
        DiContainer container = World.Start();
        MelveviaService melvevia = container.Resolve<MelveviaService>();
        List<string> heard = new List<string>();
        container.Resolve<InvalidCredentialsSignal>().Event += message => heard.Add(message);
        using (World.Serve())
        {
            Register(container, "carol", "carol@example.com", "4321");
            // Dropping the tokens makes the login below the only source of a token.
            melvevia.ForgetTokens();
            Settle(melvevia.Login("Carol", "4321"));
            // A second service instance built by the container starts logged in, so this login's
            // token was stored where a new session reads it. The login also accepted "Carol" for
            // the lower-case name.
            Assert.True(container.Instantiate<MelveviaService>().IsLoggedIn);

            // A wrong PIN gives null and fires the signal once. Afterwards the first instance is
            // logged out and a fresh instance finds no token, so the failure wiped the stored one
            // too.
            Assert.Null(Settle(melvevia.Login("carol", "0000")));
        }

        Assert.Equal(new[] { "Wrong user name or PIN" }, heard);
        Assert.False(melvevia.IsLoggedIn);
        Assert.False(container.Instantiate<MelveviaService>().HasToken);
    }

    [Fact]
    public void AForgottenPinIsResetThroughTheMailedTokenAndTheUserNameIsMailed()
    {
        DiContainer container = World.Start();
        MelveviaService melvevia = container.Resolve<MelveviaService>();
        using (World.Serve())
        {
            Register(container, "dave", "dave@example.com", "1111");
            // With no token left, every step below goes through the mail address alone.
            melvevia.ForgetTokens();
            Assert.True(Settle(melvevia.CheckEmail("dave@example.com")).emailInUse);
            Assert.True(Settle(melvevia.RequestUsernames("dave@example.com")));
            // The user-name mail carries just the name as its text.
            Assert.Equal("dave", LastMail("dave@example.com", "username"));

            // The reset token comes from the latest mail. Once GetResetToken has it,
            // UpdatePassword changes the PIN without a login, and only the new PIN works
            // afterwards.
            Assert.True(Settle(melvevia.RequestPasswordResetToken("dave@example.com")));
            Settle(melvevia.GetResetToken(LastMail("dave@example.com", "password_reset_token")));
            Assert.True(Settle(melvevia.UpdatePassword("dave", "2222")));
            Assert.Null(Settle(melvevia.Login("dave", "1111")));
            Assert.NotNull(Settle(melvevia.Login("dave", "2222")));
            // An address no account uses gives false rather than an error.
            Assert.False(Settle(melvevia.EnsureEmailExists("nobody@example.com")));
        }
    }

    [Fact]
    public void TheMailedCodeConfirmsTheAddressOfAnAccountThatNeedsIt()
    {
        DiContainer container = World.Start();
        MelveviaService melvevia = container.Resolve<MelveviaService>();
        CoppaMailController coppa = container.Resolve<CoppaMailController>();
        using (World.Serve())
        {
            Register(container, "erin", "erin@example.com", "1234");
            // A fresh account starts with 14 days left and an unconfirmed address.
            Assert.Equal(14, Settle(coppa.GetCoppaDaysLeft()));
            Assert.False(Settle(coppa.HasConfirmedMail()));
            // Regenerating and then resending mails a code more than once. LastMail takes the
            // newest mail, and that code confirms the address.
            Assert.True(Settle(melvevia.RegenerateConfirmationCode("erin@example.com")));
            Assert.True(Settle(melvevia.RequestResendValidationCode("erin@example.com")));

            Assert.True(Settle(melvevia.EmailConfirm(LastMail("erin@example.com", "confirmation_code"))));
            // The user is fetched again after confirming and before the second check.
            Settle(melvevia.GetUser());
            Assert.True(Settle(coppa.HasConfirmedMail()));
        }
    }

    [Fact]
    public void TheRequiredLegalDocsFollowTheCountryElseTheDeviceLanguageElseUsEnglish()
    {
        DiContainer container = World.Start();
        CoppaMailController coppa = container.Resolve<CoppaMailController>();
        // Saved here and restored in the finally block, because the test switches the culture of
        // the current thread.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        List<string> picked = new List<string>();
        using (World.Serve())
        {
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("de-AT");
                // Under de-AT, AU maps to the APAC English set and AT to the German set. FR under
                // fr-FR gets the US English set, as the expected list at the end shows.
                picked.Add(string.Join(",", Settle(coppa.GetRequiredLegalDoc("AU")).Select(d => d.docName)));
                picked.Add(string.Join(",", Settle(coppa.GetRequiredLegalDoc("AT")).Select(d => d.docName)));
                CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
                picked.Add(string.Join(",", Settle(coppa.GetRequiredLegalDoc("FR")).Select(d => d.docName)));
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }

        Assert.Equal(new[] { "TERMS_EN_APAC,PRIVACY_EN_APAC", "TERMS_DE_DE,PRIVACY_DE_DE", "TERMS_EN_US,PRIVACY_EN_US" }, picked);
    }

    [Fact]
    public void OfflineTheUserLegalDocAndLocaleLookupsAreRefused()
    {
        DiContainer container = World.Start();
        CoppaMailController coppa = container.Resolve<CoppaMailController>();

        // Without World.Serve every lookup fails, Resolves reports false for each, and an error
        // line naming MelveviaException is logged.
        Assert.False(Resolves(coppa.HasAcceptedLegalDocs()));
        Assert.False(Resolves(coppa.HasConfirmedMail()));
        Assert.False(Resolves(coppa.GetRequiredLegalDoc("US")));
        Assert.False(Resolves(container.Resolve<MelveviaService>().SetLocale("de")));
        Assert.Contains(Debug.Lines, line => line.StartsWith("Error: [MELVEVIA]\tMelvevia.MelveviaException"));
    }

    /// <summary>A state the game could keep in the account's state storage.</summary>
    public class SavedState
    {
        public int level { get; set; }
    }

    [Fact]
    public void DisplayNamesPreferencesAndStateAreKeptForTheUser()
    {
        DiContainer container = World.Start();
        MelveviaService melvevia = container.Resolve<MelveviaService>();
        using (World.Serve())
        {
            // Before registering there is no user, and the display name comes back empty rather
            // than failing.
            Assert.Equal(string.Empty, Settle(melvevia.GetDisplayName()).displayName);
            Register(container, "frank", "frank@example.com", "1234");
            // SetLocale answers with the locale in upper case.
            Assert.Equal("DE", Settle(melvevia.SetLocale("de")).locale);
            Assert.Contains("Drache", Settle(melvevia.GetAllDisplayNames()).middleNames);
            UniqueDisplayNameResponseVO unique = Settle(melvevia.GetUniqueDisplayName());
            // SetDisplayName is called with uniqueDisplayName. Yet PlayerPrefs and a fresh service
            // instance both report the plain displayName of the same response.
            Settle(melvevia.SetDisplayName(unique.uniqueDisplayName));
            Assert.Equal(unique.displayName, PlayerPrefs.GetString("melvevia.user.displayname"));
            Assert.Equal(unique.displayName, Settle(container.Instantiate<MelveviaService>().GetDisplayName()).displayName);

            // Preferences keep their order: the list starts music, voice; effects is appended;
            // removing music leaves voice, effects.
            Settle(melvevia.PutPreferences("sounds", new List<string> { "music", "voice" }));
            Settle(melvevia.PutPreferenceItem("sounds", "effects"));
            Settle(melvevia.DeletePreferenceItem("sounds", "music"));
            PreferencesCollectionResponseVO sounds = Settle(melvevia.GetAllPreferences()).preferences.Single();
            Assert.Equal(new[] { "voice", "effects" }, sounds.selections);

            // A state written with level 3 reads back as 3. After DeleteState reports true,
            // reading gives null rather than an error.
            Settle(melvevia.PutState(new SavedState { level = 3 }));
            Assert.Equal(3, Settle(melvevia.GetState<SavedState>()).level);
            Assert.True(Settle(melvevia.DeleteState()));
            Assert.Null(Settle(melvevia.GetState<SavedState>()));

            Settle(melvevia.SetMagiswordsAttributes(new Dictionary<string, string> { { "hero", "knight" } }));
            Assert.Equal("knight", Settle(melvevia.GetUserAttributes())["hero"]);
        }
    }

    [Fact]
    public void AnUnauthorizedCallRaisesNotAuthorizedAndTheGenericError()
    {
        DiContainer container = World.Start();
        MelveviaService melvevia = container.Resolve<MelveviaService>();
        List<string> heard = new List<string>();
        // Both listeners write into one list, so the expected list also checks the order in which
        // the signals fire.
        container.Resolve<NotAuthorizedSignal>().Event += message => heard.Add("not authorized");
        container.Resolve<GenericErrorSignal>().Event += error => heard.Add(error.error);
        using (World.Serve())
        {
            // Nobody is registered, so nothing is authorized. With the server up, DeleteState
            // fails as not authorized and raises both signals, the generic one with
            // user.not.authorized.
            Assert.False(Settle(melvevia.DeleteState()));
        }
        // With the server gone, the same call still fails, but only the generic error fires, now
        // as unknown.error.
        Assert.False(Settle(melvevia.DeleteState()));

        Assert.Equal(new[] { "not authorized", "user.not.authorized", "unknown.error" }, heard);
    }

    [Fact]
    public void TheCountryComesFromTheGameServerOnceAndElseFromTheDevice()
    {
        DiContainer container = World.Start();
        ICountryDetector detector = container.Resolve<ICountryDetector>();
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            // de-DE makes the device's answer differ from the server's US.
            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            using (World.Serve())
            {
                Assert.Equal("US", Settle(detector.DetectCountry()));
            }
            // The same detector keeps US after the server is gone, so it asked the server once and
            // kept the answer. A new detector made offline falls back to the device region, DE.
            Assert.Equal("US", Settle(detector.DetectCountry()));
            Assert.Equal("DE", Settle(new CountryDetector(container.Resolve<BackendService>()).DetectCountry()));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    /// <summary>A client that keeps the requests it sends.</summary>
    private sealed class RecordingClient : RestClient
    {
        /// <summary>
        /// Only the generic callback overload of ExecuteAsync is overridden, so only requests sent
        /// through it are recorded. Each one is forwarded unchanged to the base client.
        /// </summary>
        public readonly List<IRestRequest> Requests = new List<IRestRequest>();

        public override RestRequestAsyncHandle ExecuteAsync<T>(IRestRequest request, Action<IRestResponse<T>, RestRequestAsyncHandle> callback)
        {
            Requests.Add(request);
            return base.ExecuteAsync(request, callback);
        }
    }

    [Fact]
    public void TheTesterOverrideOpensOnAThreeFingerHoldAndTakesOnlyTwoLetterCodes()
    {
        DiContainer container = World.Start();
        // BackendService keeps its client in the private field _client. The test swaps in a
        // recording client with the same BaseUrl, so the later request reaches the same server and
        // its parameters can be read back.
        FieldInfo clientField = typeof(BackendService).GetField("_client", BindingFlags.Instance | BindingFlags.NonPublic);
        RecordingClient client = new RecordingClient { BaseUrl = ((IRestClient)clientField.GetValue(container.Resolve<BackendService>())).BaseUrl };
        clientField.SetValue(container.Resolve<BackendService>(), client);
        // The holder stays inactive while its children and their private fields are set up, and is
        // opened only afterwards.
        GameObject holder = new GameObject("Cheats");
        holder.SetActive(false);
        GameObject panel = new GameObject("Panel");
        Text current = new GameObject("Text").AddComponent<Text>();
        CountryCodeDetectOverrideView view = Program.Child<CountryCodeDetectOverrideView>(holder, ("_panel", panel), ("_currentOverrideText", current));
        Open(holder);
        // The panel is hidden first, so the gesture below is what opens it.
        view.SetVisible(false);
        Touch finger = new Touch { phase = TouchPhase.Stationary };
        // Three stationary touches are held while RunUntil waits, with a limit of 5, for the panel
        // to show; the touches are then cleared.
        Input.SimulateTouches(finger, finger, finger);
        Assert.True(EngineHost.RunUntil(() => panel.activeSelf, 5f));
        Input.SimulateTouches();

        // A three-letter code is refused and the panel stays open. The two-letter nl closes it,
        // shows NL in upper case and overrides what the detector returns.
        view.SetCountryCode("nld");
        Assert.True(panel.activeSelf);
        view.SetCountryCode("nl");
        Assert.False(panel.activeSelf);
        Assert.Equal("NL", current.text);
        Assert.Equal("NL", Settle(container.Resolve<ICountryDetector>().DetectCountry()));
        using (World.Serve())
        {
            Settle(container.Resolve<BackendService>().Me());
        }
        // The game server call made afterwards carries the override in its single X-Country-Code
        // parameter.
        Assert.Equal("NL", client.Requests.Last().Parameters.Single(p => p.Name == "X-Country-Code").Value);
    }

    [Fact]
    public void TermsOpenInTheDeviceLanguageAndAcceptingStoresTheChoiceOnce()
    {
        DiContainer container = World.Start();
        Button[] buttons = null;
        // The controller builds the Terms scene through this delegate when it loads it. The root
        // stays inactive until the SceneContext, the buttons and the view's private fields are in
        // place. buttons is set so the test can wait for the load.
        EngineHost.Scenes["Terms"] = () =>
        {
            GameObject scene = new GameObject("Terms");
            scene.SetActive(false);
            scene.AddComponent<SceneContext>();
            buttons = new[] { Program.Child<Button>(scene), Program.Child<Button>(scene), Program.Child<Button>(scene) };
            Program.Child<TermsAndPrivacyView>(scene, ("_acceptButton", buttons[0]), ("_termsButton", buttons[1]), ("_privacyButtons", new[] { buttons[2] }));
            scene.SetActive(true);
        };
        TermsAndPrivacyController terms = container.Resolve<TermsAndPrivacyController>();
        CultureInfo culture = CultureInfo.CurrentUICulture;
        bool accepted = false;
        using (World.Serve())
        {
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("de-AT");
                // Done only sets accepted, which must stay false until the accept button is
                // pressed.
                terms.WaitForTermsAndConditionsAccept().Done(() => accepted = true);
                Assert.True(EngineHost.RunUntil(() => buttons != null, 5f));
                // Under de-AT, the terms button opens the German document on the local server.
                Program.Press(buttons[1]);
                Assert.True(EngineHost.RunUntil(() => Debug.Lines.Contains("Log: OpenURL: http://127.0.0.1:5080/legal/TERMS_DE_DE"), 10f));
                // The culture changes between presses and the privacy button opens the US English
                // document, so the language is read at each press, not when the scene opened.
                CultureInfo.CurrentUICulture = new CultureInfo("en-US");
                Program.Press(buttons[2]);
                Assert.True(EngineHost.RunUntil(() => Debug.Lines.Contains("Log: OpenURL: http://127.0.0.1:5080/legal/PRIVACY_EN_US"), 10f));
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }
        Assert.False(accepted);
        // Accept is pressed after the server is gone and still completes. The promise resolves,
        // the button locks, the Terms scene is unloaded and the choice is saved as 1 in
        // PlayerPrefs.
        Program.Press(buttons[0]);

        Assert.True(accepted);
        Assert.False(buttons[0].interactable);
        Assert.False(SceneManager.GetSceneByName("Terms").IsValid());
        Assert.Equal(1, PlayerPrefs.GetInt("calvavan.readTermsAndConditions"));
        bool again = false;
        // A new controller finds the stored choice and completes at once: again is true before any
        // frame runs.
        container.Instantiate<TermsAndPrivacyController>().WaitForTermsAndConditionsAccept().Done(() => again = true);
        Assert.True(again);
    }
}
