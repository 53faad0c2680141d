using System;
using System.Collections.Generic;
using System.Reflection;
using Common;
using Common.Download;
using Common.Json;
using Common.Signals;
using GalnoRex;
using GalnoRex.Signals;
using RestSharp;
using RSG;
using UnityEngine;
using Xunit;
using Zenject;

public class BackendTests
{
    /// <summary>The port the settings in src/Resources name for the server stand-in.</summary>
    private const int Port = 5080;

    /// <summary>
    /// What the root installer binds, then what BackendInstaller binds for the game server (the installer itself
    /// joins with the login, account and content classes), with its settings from Resources.
    /// </summary>
    private static DiContainer Install(RestClient client)
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        DiContainer container = new DiContainer();
        container.Bind<ICoroutineProvider>().FromInstance(new GameObject("UnityBridge").AddComponent<UnityBridge>());
        container.Bind<IFileDownloader>().To<WWWAdapter>().AsSingle();
        container.Bind<IJsonDeserializer>().To<FullSerializerJsonSerializer>().AsSingle();
        container.Install(ScriptableObject.CreateInstance<EventResponseSignalsInstaller>());

        container.BindInstance(Resources.Load<BackendSettings>("BackendSettings"));
        container.Bind<BackendService>().AsSingle();
        container.Bind<BackendErrorHandler>().AsSingle();
        container.Bind<BackendEventResponseHandler>().AsSingle();
        container.Bind<IRestClient>().FromInstance(client).WhenInjectedInto<BackendService>();
        container.BindSignal<BackendErrorSignal>();
        container.BindTrigger<BackendErrorSignal.Trigger>();
        container.BindSignal<AuthorizationErrorSignal>();
        container.BindTrigger<AuthorizationErrorSignal.Trigger>();
        container.BindSignal<CooldownErrorSignal>();
        container.BindTrigger<CooldownErrorSignal.Trigger>();
        container.BindSignal<NetworkErrorSignal>();
        container.BindTrigger<NetworkErrorSignal.Trigger>();
        return container;
    }

    /// <summary>Runs frames until the promise settles; gives its value, or null when it was rejected.</summary>
    private static object Settle<T>(IPromise<T> promise)
    {
        object result = null;
        bool settled = false;
        promise.Done(value => { result = value; settled = true; }, e => settled = true);
        Assert.True(EngineHost.RunUntil(() => settled, 10f));
        return result;
    }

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
        RestClient client = new RestClient();
        BackendService backend = Install(client).Resolve<BackendService>();
        BackendConfig config;
        using (Server.Program.Start(Port))
        {
            Settle(backend.Initialize().Then(() => backend.GetBackendConfig()));
            config = (BackendConfig)Settle(backend.GetBackendConfig());
        }

        Assert.Equal(new Version(1, 1, 0), config.AppVersion);
        Assert.Equal(new Uri("http://127.0.0.1:5080/"), client.BaseUrl);
        Assert.Same(config, Settle(backend.GetBackendConfig()));
    }

    [Fact]
    public void ACommandPostsToThePlayerAndItsEventsRaiseTheirSignals()
    {
        DiContainer container = Install(new RestClient());
        BackendService backend = container.Resolve<BackendService>();
        List<string> heard = new List<string>();
        container.Resolve<JobStartedEventSignal>().Event += data => heard.Add("job " + data.jobId);
        container.Resolve<CreditsEventSignal>().Event += data => heard.Add("credits " + data.amount);
        container.Resolve<ContentItemUnlockEventSignal>().Event += data => heard.Add("unlock " + data.contentItemId);
        using (Server.Program.Start(Port))
        {
            Settle(backend.AuthenticateFromMelvevia("account"));
            Settle(backend.JobStart(7));
            Settle(backend.BuyContentItem(12));
        }

        Assert.Equal(new[] { "job 7", "credits -100", "unlock 12" }, heard);
    }

    [Fact]
    public void ErrorAnswersGoToTheirSignalsAndNoAnswerIsANetworkError()
    {
        DiContainer container = Install(new RestClient());
        BackendService backend = container.Resolve<BackendService>();
        List<string> heard = HearErrors(container);
        using (Server.Program.Start(Port))
        {
            Settle(backend.JobStart(1));
            Settle(backend.AuthenticateFromMelvevia("account"));
            Settle(backend.GetCreditsFromAd(5));
            Settle(backend.GetCreditsFromAd(5));
            Settle(backend.JobComplete(9));
        }
        Settle(backend.JobStart(1));

        Assert.Equal(new[] { "authorization error.auth_token_not_found", "cooldown 1 True", "backend error.job_not_active", "network" }, heard);
    }

    [Fact]
    public void ACooldownOfAGameTakesItsIdFromTheRequest()
    {
        DiContainer container = Install(new RestClient());
        BackendService backend = container.Resolve<BackendService>();
        List<string> heard = HearErrors(container);
        using (Server.Program.Start(Port))
        {
            Settle(backend.AuthenticateFromMelvevia("account"));
            Settle(backend.CommunityGameStart(4, 10));
            Settle(backend.CommunityGameStart(4, 20));
        }

        Assert.Equal(new[] { "cooldown 4 True" }, heard);
    }

    [Fact]
    public void AnUnlockThatIsAlreadyDoneIsRefusedWithoutTheErrorScreen()
    {
        DiContainer container = Install(new RestClient());
        BackendService backend = container.Resolve<BackendService>();
        List<string> heard = HearErrors(container);
        using (Server.Program.Start(Port))
        {
            Settle(backend.AuthenticateFromMelvevia("account"));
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
        JsonUtility.FromJsonOverwrite("{\"_contentPath\":\"http://127.0.0.1:5080/cdn\",\"_appVersionString\":\"1.two\"}", settings);
        MethodInfo onEnable = typeof(BackendSettings).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic);

        TargetInvocationException refused = Assert.Throws<TargetInvocationException>(() => onEnable.Invoke(settings, null));
        Assert.IsType<FormatException>(refused.InnerException);
        Assert.Null(settings.BackendConfigUri);
    }
}
