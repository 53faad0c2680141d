/*
 * Declares Zenject signals for adventure job start and completion, each carrying a uint, and for
 * completed trophies and achievements; each nested Trigger is the type injected to fire it.
 */
using Zenject;
using Common.Content;

namespace Common.Signals
{
    public class AdventureJobStartedSignal : Signal<uint>
    {
        public class Trigger : Signal<uint>.TriggerBase { }
    }

    public class AdventureJobCompletedSignal : Signal<uint>
    {
        public class Trigger : Signal<uint>.TriggerBase { }
    }

    public class TrophyCompleteSignal : Signal<Trophy>
    {
        public class Trigger : Signal<Trophy>.TriggerBase { }
    }

    public class AchievementCompleteSignal : Signal<Achievement>
    {
        public class Trigger : Signal<Achievement>.TriggerBase { }
    }
}
