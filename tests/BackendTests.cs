/*
 * Drives BackendService through its public calls against the HTTP answers that World.Serve
 * provides on the loopback address, and checks what each call settles to and which signals it
 * raises. Each test starts a fresh container with World.Start and resolves the service from it, so
 * subscriptions and any cached config never carry over between tests. A call made outside a Serve
 * scope finds nothing listening, and the tests use that to produce network failures and refused
 * config downloads. Errors are observed through HearErrors, so a test can assert the exact kind
 * and order of every error heard.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GalnoRex;
using GalnoRex.Signals;
using RestSharp;
using SyradexApps.ErrorApp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static World;

public class BackendTests
{
    /// <summary>
    /// Subscribes to the four error signals of the given container and records each as one text
    /// line in the order raised. The returned list stays live and keeps growing as later calls
    /// fail. The cooldown line keeps only whether the seconds were positive, so assertions do not
    /// depend on the exact time left.
    /// </summary>
    private static List<string> HearErrors(DiContainer container)
    {
        List<string> heard = new List<string>();
        container.Resolve<AuthorizationErrorSignal>().Event += error => heard.Add("authorization " + error.code);
        container.Resolve<CooldownErrorSignal>().Event += (id, seconds) => heard.Add("cooldown " + id + " " + (seconds > 0));
        container.Resolve<BackendErrorSignal>().Event += (error, full, response) => heard.Add("backend " + error.code);
        container.Resolve<NetworkErrorSignal>().Event += (message, full, response) => heard.Add("network");
        return heard;
    }

    [Fact]
    public void TheConfigIsDownloadedOnceAndGivesTheApiUrlAndVersion()
    {
        BackendService backend = World.Start().Resolve<BackendService>();
        // The base URL can only be observed on the private RestSharp client, so it is read by
        // reflection. If the field is renamed, GetField finds nothing and GetValue throws.
        IRestClient client = (IRestClient)typeof(BackendService).GetField("_client", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(backend);
        BackendConfig config;
        using (World.Serve())
        {
            // Initialize and a second config request both run while the server is answering, yet
            // the config must be downloaded only once.
            Settle(backend.Initialize().Then(() => backend.GetBackendConfig()));
            config = Settle(backend.GetBackendConfig());
        }

        Assert.Equal(new Version(1, 1, 0), config.AppVersion);
        Assert.Equal(new Uri("http://127.0.0.1:5080/"), client.BaseUrl);
        // Outside the Serve scope nothing answers, so this succeeds only from the cache, and
        // Assert.Same requires the very same instance.
        Assert.Same(config, Settle(backend.GetBackendConfig()));
    }

    [Fact]
    public void AConfigThatCannotBeDownloadedIsRefusedAndTheNextCallDownloadsIt()
    {
        BackendService backend = World.Start().Resolve<BackendService>();
        // With nothing listening, the download rejects. Resolves reports this without throwing,
        // and the failure must not be kept, because the next call inside Serve downloads the
        // config.
        Assert.False(Resolves(backend.GetBackendConfig()));
        using (World.Serve())
        {
            Assert.Equal(new Version(1, 1, 0), Settle(backend.GetBackendConfig()).AppVersion);
        }
    }

    [Fact]
    public void ACommandPostsToThePlayerAndItsEventsRaiseTheirSignals()
    {
        DiContainer container = World.Start();
        BackendService backend = container.Resolve<BackendService>();
        List<string> heard = new List<string>();
        container.Resolve<JobStartedEventSignal>().Event += data => heard.Add("job " + data.jobId);
        container.Resolve<CreditsEventSignal>().Event += data => heard.Add("credits " + data.amount);
        container.Resolve<ContentItemUnlockEventSignal>().Event += data => heard.Add("unlock " + data.contentItemId);
        using (World.Serve())
        {
            // Authenticating first gives the token that player commands need; without it they end
            // in an authorization error, as the next test shows.
            Settle(backend.AuthenticateFromMelvevia("account"));
            Settle(backend.JobStart(7));
            Settle(backend.BuyContentItem(12));
        }

        // A single buy raises two events in order: the cost as a negative credit amount, then the
        // unlock.
        Assert.Equal(new[] { "job 7", "credits -100", "unlock 12" }, heard);
    }

    [Fact]
    public void ErrorAnswersGoToTheirSignalsAndNoAnswerIsANetworkError()
    {
        DiContainer container = World.Start();
        BackendService backend = container.Resolve<BackendService>();
        List<string> heard = HearErrors(container);
        using (World.Serve())
        {
            // Sent before authenticating, so it produces the authorization error that heads the
            // list.
            Settle(backend.JobStart(1));
            Settle(backend.AuthenticateFromMelvevia("account"));
            Settle(backend.GetCreditsFromAd(5));
            // The repeated ad reward for id 5 falls inside the cooldown the first one started,
            // which gives the single cooldown line with positive seconds.
            Settle(backend.GetCreditsFromAd(5));
            // Job 9 was never started, which yields the backend error job_not_active.
            Settle(backend.JobComplete(9));
            // An unknown device settles to false and raises no signal, since the list has no entry
            // for it.
            Assert.False(Settle(backend.Verify("no-such-device", "account")));
        }
        // Outside the Serve scope the same request gets no answer and becomes the closing network
        // entry.
        Settle(backend.JobStart(1));

        Assert.Equal(new[] { "authorization error.auth_token_not_found", "cooldown 1 True", "backend error.job_not_active", "network" }, heard);
    }

    /// <summary>The text the error screen shows, once its view has started; null while there is none.</summary>
    private static string ErrorText()
    {
        ErrorMainView view = UnityEngine.Object.FindObjectOfType<ErrorMainView>();
        // The view is a Unity object, so its truth test also treats a destroyed view as absent. An
        // empty label counts as no text, so a view that has not filled it yet does not pass.
        string text = view ? view.GetComponentInChildren<TMPro.TextMeshProUGUI>().text : null;
        return string.IsNullOrEmpty(text) ? null : text;
    }

    [Fact]
    public void TheErrorScreenOpensOnceShowsEachQueuedErrorByItsCodeInTurnAndIsDismissed()
    {
        BackendService backend = World.Start().Resolve<BackendService>();
        // English is selected so the shown error text matches the expected strings.
        World.English();
        using (World.Serve())
        {
            Settle(backend.AuthenticateFromMelvevia("account"));
            Settle(backend.TimeGameComplete(5));
            // RunUntil pumps frames until the error view has started and shows text, giving up
            // after five seconds.
            Assert.True(EngineHost.RunUntil(() => ErrorText() != null, 5f));
            Assert.Equal("(Something went wrong.)", ErrorText());
            // This second error arrives while the screen is open. It is queued instead of opening
            // another screen, which Assert.Single checks below.
            Settle(backend.JobComplete(9));
        }

        Assert.Single(UnityEngine.Object.FindObjectsOfType<ErrorMainView>());
        Button dismiss = UnityEngine.Object.FindObjectOfType<ErrorMainView>().GetComponentInChildren<Button>();
        // The press disables the button and unloads the error scene at once, while the text clears
        // only after frames run.
        Program.Press(dismiss);
        Assert.False(dismiss.interactable);
        Assert.False(SceneManager.GetSceneByName(Program.ErrorScene).isLoaded);
        Assert.True(EngineHost.RunUntil(() => ErrorText() == null, 5f));

        // This network failure outside Serve brings the screen back, and it first shows the error
        // that JobComplete(9) queued earlier.
        Settle(backend.JobStart(1));
        Assert.True(EngineHost.RunUntil(() => ErrorText() != null, 5f));
        Assert.Equal("(This job is not running.)", ErrorText());
    }

    [Fact]
    public void ACooldownOfAGameTakesItsIdFromTheRequest()
    {
        DiContainer container = World.Start();
        BackendService backend = container.Resolve<BackendService>();
        List<string> heard = HearErrors(container);
        using (World.Serve())
        {
            Settle(backend.AuthenticateFromMelvevia("account"));
            // Two starts of game 4 with different second arguments: the second hits the cooldown,
            // and the id the signal carries is the 4 taken from the request.
            Settle(backend.CommunityGameStart(4, 10));
            Settle(backend.CommunityGameStart(4, 20));
        }

        Assert.Equal(new[] { "cooldown 4 True" }, heard);
    }

    [Fact]
    public void AnUnlockThatIsAlreadyDoneIsRefusedWithoutTheErrorScreen()
    {
        DiContainer container = World.Start();
        BackendService backend = container.Resolve<BackendService>();
        List<string> heard = HearErrors(container);
        using (World.Serve())
        {
            Settle(backend.AuthenticateFromMelvevia("account"));
            // The first unlock settles to a result; the repeat settles to null and raises no error
            // signal, so the list stays empty.
            Assert.NotNull(Settle(backend.UnlockTrophy(3)));
            Assert.Null(Settle(backend.UnlockTrophy(3)));
        }

        Assert.Empty(heard);
    }

    [Fact]
    public void AMalformedAppVersionInTheSettingsIsRefused()
    {
        EngineHost.Reset();
        BackendSettings settings = ScriptableObject.CreateInstance<BackendSettings>();
        // The JSON writes straight into the private serialized fields, putting in a version string
        // that cannot parse as a Version.
        JsonUtility.FromJsonOverwrite("{\"_contentPath\":\"http://127.0.0.1:5080/cdn\",\"_appVersionString\":\"1.two\"}", settings);
        MethodInfo onEnable = typeof(BackendSettings).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic);

        // OnEnable is invoked by reflection, so its exception arrives wrapped in a
        // TargetInvocationException with the FormatException inside.
        TargetInvocationException refused = Assert.Throws<TargetInvocationException>(() => onEnable.Invoke(settings, null));
        Assert.IsType<FormatException>(refused.InnerException);
        Assert.Null(settings.BackendConfigUri);
    }
}
