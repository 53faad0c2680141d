/*
 * Declares gameplay signals for character unlocks, viewed rewards, sword level-ups, upgrades and
 * fusions, and player job changes, and binds each with its Trigger in the container. Payloads are
 * a Character, a Sword or a uint, and PlayerJobsUpdatedSignal carries none.
 */
using Zenject;
using DG.Tweening;
using Common.Content;

namespace Common.Signals
{
    //dont forget to bind signals here
    public class CommonSignalsInstaller : Installer
    {
        /// <summary>
        /// Both the signal and its Trigger must be bound: subscribers inject the signal, while code
        /// that raises it injects the Trigger.
        /// </summary>
        public override void InstallBindings()
        {
            Container.BindSignal<CharacterUnlockedSignal>();
            Container.BindTrigger<CharacterUnlockedSignal.Trigger>();

            Container.BindSignal<RewardViewedSignal>();
            Container.BindTrigger<RewardViewedSignal.Trigger>();

            Container.BindSignal<SwordLevelledUpSignal>();
            Container.BindTrigger<SwordLevelledUpSignal.Trigger>();

            Container.BindSignal<SwordUpgradedSignal>();
            Container.BindTrigger<SwordUpgradedSignal.Trigger>();
            
            Container.BindSignal<SwordFusedSignal>();
            Container.BindTrigger<SwordFusedSignal.Trigger>();

            Container.BindSignal<PlayerJobsUpdatedSignal>();
            Container.BindTrigger<PlayerJobsUpdatedSignal.Trigger>();

            Container.BindSignal<PlayerJobStartedSignal>();
            Container.BindTrigger<PlayerJobStartedSignal.Trigger>();

            Container.BindSignal<PlayerJobCompletedSignal>();
            Container.BindTrigger<PlayerJobCompletedSignal.Trigger>();

            Container.BindSignal<AdventureJobStartedSignal>();
            Container.BindTrigger<AdventureJobStartedSignal.Trigger>();

            Container.BindSignal<AdventureJobCompletedSignal>();
            Container.BindTrigger<AdventureJobCompletedSignal.Trigger>();
        }
    }

    public class CharacterUnlockedSignal : Signal<Character>
    {
        public class Trigger : TriggerBase { }
    }

    /// <summary>
    /// Carries a bare uint, and what it identifies is decided by the code that fires it.
    /// </summary>
    public class RewardViewedSignal : Signal<uint>
    {
        public class Trigger : TriggerBase { }
    }

    /// <summary>
    /// The level-up, upgrade and fusion signals share the Sword payload but are separate types, so
    /// a subscriber to one does not receive the others.
    /// </summary>
    public class SwordLevelledUpSignal : Signal<Sword>
    {
        public class Trigger : TriggerBase { }
    }

    public class SwordUpgradedSignal : Signal<Sword>
    {
        public class Trigger : TriggerBase { }
    }

    public class SwordFusedSignal : Signal<Sword>
    {
        public class Trigger : TriggerBase { }
    }

    public class PlayerJobsUpdatedSignal : Signal
    {
        public class Trigger : TriggerBase { }
    }

    /// <summary>
    /// Job start and completion are separate signals, each carrying a uint, while
    /// PlayerJobsUpdatedSignal has no payload.
    /// </summary>
    public class PlayerJobStartedSignal : Signal<uint>
    {
        public class Trigger : TriggerBase { }
    }

    public class PlayerJobCompletedSignal : Signal<uint>
    {
        public class Trigger : TriggerBase { }
    }
}
