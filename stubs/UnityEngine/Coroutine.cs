// Stand-in for Unity's coroutine machinery: Coroutine, YieldInstruction, WaitForSeconds, WaitUntil, CustomYieldInstruction.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private Func<bool> _waiting;
        private int _frameStarted;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Routine = routine;
            _stack.Push(routine);
        }

        internal IEnumerator Routine { get; private set; }

        internal bool Finished { get; private set; }

        internal void Stop()
        {
            Finished = true;
            _owner._coroutines.Remove(this);
        }

        /// <summary>Resumes the coroutine when what it waits for is over; called once a frame.</summary>
        internal void Tick()
        {
            if (Finished || _frameStarted == Time.frameCount)
            {
                return;
            }
            if (_waiting != null && !_waiting())
            {
                return;
            }
            Step();
        }

        internal void Step()
        {
            _frameStarted = Time.frameCount;
            _waiting = null;
            while (!Finished)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (Finished)
                {
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    _stack.Push(nested);
                    continue;
                }
                _waiting = WaitFor(current);
                return;
            }
        }

        private static Func<bool> WaitFor(object current)
        {
            if (current is WaitForSeconds wait)
            {
                float until = Time.time + wait.Seconds;
                return () => Time.time >= until;
            }
            if (current is CustomYieldInstruction custom)
            {
                return () => !custom.keepWaiting;
            }
            if (current is Coroutine other)
            {
                return () => other.Finished;
            }
            if (current is AsyncOperation operation)
            {
                return () => operation.isDone;
            }
            return null;
        }
    }
}
