/*
 * Checks how the installers compose in a Zenject container: a GroupInstaller runs its
 * scriptable-object installers in list order, a trigger reaches every listener of its own signal
 * and no other, and a settings override replaces only the settings it turns on. Group builds a
 * group by writing its private installer list through reflection. ResolvesCreditsTrigger is a
 * probe that resolves a trigger while installing, so it succeeds only when it comes after the
 * installer that binds that trigger.
 */
using System.Collections.Generic;
using System.Reflection;
using Common;
using Common.RewardOverlay;
using Common.Signals;
using GalnoRex;
using GalnoRex.Signals;
using UnityEngine;
using Xunit;
using Zenject;

public class InstallerTests
{
    private class ResolvesCreditsTrigger : ScriptableObjectInstaller
    {
        public CreditsEventSignal.Trigger Trigger;

        public override void InstallBindings()
        {
            // Resolving inside InstallBindings needs the binding an earlier installer has already
            // made, otherwise it throws.
            Trigger = Container.Resolve<CreditsEventSignal.Trigger>();
        }
    }

    private static GroupInstaller Group(params ScriptableObjectInstaller[] installers)
    {
        GroupInstaller group = ScriptableObject.CreateInstance<GroupInstaller>();
        // The installer list is private, so reflection writes it; if the field name changes,
        // GetField returns null and this line throws.
        typeof(GroupInstaller).GetField("_scriptableObjectInstallers", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(group, new List<ScriptableObjectInstaller>(installers));
        return group;
    }

    [Fact]
    public void GroupInstallsInListOrderAndATriggerReachesEveryListener()
    {
        ResolvesCreditsTrigger later = ScriptableObject.CreateInstance<ResolvesCreditsTrigger>();
        DiContainer container = new DiContainer();
        container.Install(Group(ScriptableObject.CreateInstance<EventResponseSignalsInstaller>(), later));

        List<string> heard = new List<string>();
        container.Resolve<CreditsEventSignal>().Event += data => heard.Add("first " + data.amount);
        container.Resolve<CreditsEventSignal>().Event += data => heard.Add("second " + data.amount);
        // Fired through the trigger the probe resolved; amount 5 reaches both listeners in the
        // order they subscribed.
        later.Trigger.Fire(new EventsResponseVO.Event.CreditsData { amount = 5 });

        Assert.Equal(new[] { "first 5", "second 5" }, heard);
    }

    [Fact]
    public void AnInstallerBeforeTheBindingsItNeedsFails()
    {
        ResolvesCreditsTrigger early = ScriptableObject.CreateInstance<ResolvesCreditsTrigger>();
        DiContainer container = new DiContainer();

        // The probe is placed before the signals installer, so its resolve finds no binding and
        // the install fails.
        Assert.Throws<ZenjectException>(() => container.Install(Group(early, ScriptableObject.CreateInstance<EventResponseSignalsInstaller>())));
    }

    [Fact]
    public void EachTriggerFiresOnlyItsOwnSignal()
    {
        DiContainer container = new DiContainer();
        container.Install(new AppSignalsInstaller());
        List<string> heard = new List<string>();
        container.Resolve<AppDidStartSignal>().Event += () => heard.Add("start");
        container.Resolve<AppDidInitializeSignal>().Event += () => heard.Add("init");
        container.Resolve<AppErrorSignal>().Event += message => heard.Add(message);

        container.Resolve<AppDidStartSignal.Trigger>().Fire();
        // The error listener hears the message, and the initialize listener hears nothing.
        container.Resolve<AppErrorSignal.Trigger>().Fire("broken");

        Assert.Equal(new[] { "start", "broken" }, heard);
    }

    [Fact]
    public void AnOverrideTurnedOnInTheLastInstallerReplacesOnlyItsDefaultSettings()
    {
        World.NewDevice();
        ScriptableObjectInstaller overrides = Resources.Load<ScriptableObjectInstaller>("Installers/SettingsOverrideInstaller");
        // Overwrites the loaded installer asset so that only the reward settings are turned on,
        // pointing them at the Chests scene.
        JsonUtility.FromJsonOverwrite("{\"_rewardSettings\": {\"Override\": true, \"Settings\": {\"_rewardOverlayScene\": \"Chests\"}}}", overrides);
        Program.Boot();

        Assert.Equal("Chests", World.Container.Resolve<RewardController.Settings>().RewardOverlayScene);
        // The terms settings keep their default scene.
        Assert.Equal("Terms", World.Container.Resolve<TermsAndPrivacyController.Settings>().Scene);
    }
}
