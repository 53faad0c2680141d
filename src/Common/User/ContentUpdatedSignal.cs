/*
 * Declares a Zenject signal that carries a uint, along with its trigger type.
 */
using Zenject;

namespace Common.User
{
    public class ContentUpdatedSignal : Signal<uint>
    {
        public class Trigger : TriggerBase
        {
        }
    }
}
