// Stand-in for Zenject's 4.x signals: Signal with event Event, nested TriggerBase with Fire, BindSignal and BindTrigger.
using System;

namespace Zenject
{
    public abstract class Signal
    {
        public event Action Event = delegate { };

        public abstract class TriggerBase
        {
            [Inject]
            private Signal _signal;

            public void Fire()
            {
                _signal.Event();
            }
        }
    }

    public abstract class Signal<TParam1>
    {
        public event Action<TParam1> Event = delegate { };

        public abstract class TriggerBase
        {
            [Inject]
            private Signal<TParam1> _signal;

            public void Fire(TParam1 p1)
            {
                _signal.Event(p1);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2>
    {
        public event Action<TParam1, TParam2> Event = delegate { };

        public abstract class TriggerBase
        {
            [Inject]
            private Signal<TParam1, TParam2> _signal;

            public void Fire(TParam1 p1, TParam2 p2)
            {
                _signal.Event(p1, p2);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TParam3>
    {
        public event Action<TParam1, TParam2, TParam3> Event = delegate { };

        public abstract class TriggerBase
        {
            [Inject]
            private Signal<TParam1, TParam2, TParam3> _signal;

            public void Fire(TParam1 p1, TParam2 p2, TParam3 p3)
            {
                _signal.Event(p1, p2, p3);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TParam4>
    {
        public event Action<TParam1, TParam2, TParam3, TParam4> Event = delegate { };

        public abstract class TriggerBase
        {
            [Inject]
            private Signal<TParam1, TParam2, TParam3, TParam4> _signal;

            public void Fire(TParam1 p1, TParam2 p2, TParam3 p3, TParam4 p4)
            {
                _signal.Event(p1, p2, p3, p4);
            }
        }
    }

    public static class SignalExtensions
    {
        /// <summary>The signal is one instance for everyone who asks for it.</summary>
        public static ConditionBinder BindSignal<TSignal>(this DiContainer container)
        {
            return container.Bind<TSignal>().AsSingle();
        }

        /// <summary>The trigger is a single too, and its signal base resolves to the trigger's own signal.</summary>
        public static ConditionBinder BindTrigger<TTrigger>(this DiContainer container)
        {
            Type signalType = typeof(TTrigger).DeclaringType;
            container.Bind(signalType.BaseType).To(signalType).AsSingle().WhenInjectedInto(typeof(TTrigger));
            return container.Bind<TTrigger>().AsSingle();
        }
    }
}
