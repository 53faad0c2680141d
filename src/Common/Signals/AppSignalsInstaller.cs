/*
 * Declares the application lifecycle signals and binds each one, with its nested Trigger, in the
 * container. Handlers subscribe to a signal's Event, as RewardController does with
 * AppDidStartSignal, while code that raises the signal is injected with the Trigger.
 * AppErrorSignal carries a string; the other signals carry no data.
 */
using UnityEngine;
using Zenject;
using RSG;

namespace Common.Signals
{
    /// <summary>
    /// Defines signals for application/system events
    /// </summary>
    //dont forget to bind signals here
    public class AppSignalsInstaller : Installer
    {
        /// <summary>
        /// A signal left out here cannot be injected, so consumers such as RewardController would
        /// fail to resolve.
        /// </summary>
        public override void InstallBindings()
        {
            Container.BindSignal<AppDidInitializeSignal>();
            Container.BindTrigger<AppDidInitializeSignal.Trigger>();

            Container.BindSignal<AppDidStartSignal>();
            Container.BindTrigger<AppDidStartSignal.Trigger>();

            Container.BindSignal<AppDidPauseSignal>();
            Container.BindTrigger<AppDidPauseSignal.Trigger>();

            Container.BindSignal<AppDidResumeSignal>();
            Container.BindTrigger<AppDidResumeSignal.Trigger>();

            Container.BindSignal<AppWillQuitSignal>();
            Container.BindTrigger<AppWillQuitSignal.Trigger>();

            Container.BindSignal<AppErrorSignal>();
            Container.BindTrigger<AppErrorSignal.Trigger>();
        }
    }

    /// <summary>
    /// Signals that the application has finished initializing
    /// </summary>
    public class AppDidInitializeSignal : Signal
    {
        /// <summary>
        /// Empty nested type; TriggerBase supplies the firing behaviour for the enclosing signal.
        /// </summary>
        public class Trigger : TriggerBase { }
    }

    public class AppDidStartSignal : Signal
    {
        public class Trigger : TriggerBase { }
    }

    public class AppDidPauseSignal : Signal
    {
        public class Trigger : TriggerBase { }
    }

    public class AppDidResumeSignal : Signal
    {
        public class Trigger : TriggerBase { }
    }

    public class AppWillQuitSignal : Signal
    {
        public class Trigger : TriggerBase { }
    }

    public class AppErrorSignal : Signal<string>
    {
        public class Trigger : TriggerBase { }
    }
}
