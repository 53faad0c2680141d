/*
 * Declares a Zenject signal with no payload, along with its trigger type.
 */
using Zenject;

namespace Common.User
{
    public class PlayerUpdatedSignal : Signal
    {
        public class Trigger : TriggerBase
        {
        }
    }
}
