/*
 * Checks that a UnityBridge, once the container has injected it, turns engine pause, resume and
 * quit callbacks into the app signals from AppSignalsInstaller. It also checks that the bridge
 * runs and stops coroutines for callers through ICoroutineProvider. EngineHost drives the
 * broadcasts and frames.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Signals;
using UnityEngine;
using Xunit;
using Zenject;

public class UnityBridgeTests
{
    private static UnityBridge MakeBridge(List<string> heard)
    {
        // Reset comes before the bridge is created, so each test starts from fresh host state.
        EngineHost.Reset();
        DiContainer container = new DiContainer();
        container.Install(new AppSignalsInstaller());
        container.Resolve<AppDidPauseSignal>().Event += () => heard.Add("pause");
        container.Resolve<AppDidResumeSignal>().Event += () => heard.Add("resume");
        container.Resolve<AppWillQuitSignal>().Event += () => heard.Add("quit");
        UnityBridge bridge = new GameObject("UnityBridge").AddComponent<UnityBridge>();
        container.Inject(bridge);
        return bridge;
    }

    [Fact]
    public void PauseResumeAndQuitBecomeSignals()
    {
        List<string> heard = new List<string>();
        MakeBridge(heard);

        EngineHost.Broadcast("OnApplicationPause", true);
        EngineHost.Broadcast("OnApplicationPause", false);
        Application.Quit();

        // Order matters: pause true, then pause false, then quit.
        Assert.Equal(new[] { "pause", "resume", "quit" }, heard);
    }

    private static IEnumerator Count(List<int> steps)
    {
        steps.Add(1);
        yield return null;
        steps.Add(2);
        yield return null;
        steps.Add(3);
    }

    [Fact]
    public void RunsAndStopsCoroutinesForOthers()
    {
        ICoroutineProvider provider = MakeBridge(new List<string>());
        List<int> steps = new List<int>();

        // Starting runs Count up to its first yield and adds 1. The frame adds 2, and stopping
        // before the next frame means 3 is never added.
        Coroutine running = provider.StartCoroutine(Count(steps));
        EngineHost.Frame();
        provider.StopCoroutine(running);
        EngineHost.Frame();

        Assert.Equal(new[] { 1, 2 }, steps);
    }
}
