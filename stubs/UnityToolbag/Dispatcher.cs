// Stand-in for UnityToolbag's Dispatcher (nickgravelyn): runs actions on the main thread, which the engine stand-in drains each frame.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace UnityToolbag
{
    /// <summary>
    /// Hands actions from other threads to the main thread. The queue is drained at the start of every frame
    /// (EngineHost.BeforeFrame). The main thread is the thread that last drained the queue; before any drain, it is the
    /// first thread to call Invoke or InvokeAsync, unless that is a thread-pool thread (those are never taken for it).
    /// An action that throws is logged and the others still run; a caller waiting in Invoke is released either way.
    /// </summary>
    public static class Dispatcher
    {
        private static readonly object _lock = new object();
        private static List<Action> _queue = new List<Action>();
        private static int _mainThreadId = -1;

        static Dispatcher()
        {
            EngineHost.BeforeFrame += Drain;
        }

        /// <summary>Runs the action on the main thread and waits for it: at once when called there, else queued.</summary>
        public static void Invoke(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            if (OnMainThread())
            {
                action();
                return;
            }
            using (ManualResetEventSlim done = new ManualResetEventSlim(false))
            {
                Enqueue(action, done);
                done.Wait();
            }
        }

        /// <summary>Runs the action at once on the main thread; from another thread, queues it and returns.</summary>
        public static void InvokeAsync(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            if (OnMainThread())
            {
                action();
                return;
            }
            Enqueue(action, null);
        }

        /// <summary>Runs the queued actions, in order, on this thread, which becomes the main thread.</summary>
        public static void Drain()
        {
            List<Action> actions;
            lock (_lock)
            {
                _mainThreadId = Thread.CurrentThread.ManagedThreadId;
                if (_queue.Count == 0)
                {
                    return;
                }
                actions = _queue;
                _queue = new List<Action>();
            }
            foreach (Action action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static bool OnMainThread()
        {
            Thread current = Thread.CurrentThread;
            lock (_lock)
            {
                if (_mainThreadId == -1 && !current.IsThreadPoolThread)
                {
                    _mainThreadId = current.ManagedThreadId;
                }
                return _mainThreadId == current.ManagedThreadId;
            }
        }

        /// <summary>
        /// Queues the action, and sets done once it has run. An action handed on from a run that EngineHost.Reset has
        /// ended is dropped, as a new process would never get it; its caller is still released.
        /// </summary>
        private static void Enqueue(Action action, ManualResetEventSlim done)
        {
            int run = EngineHost.Run;
            lock (_lock)
            {
                _queue.Add(() =>
                {
                    try
                    {
                        if (run == EngineHost.Run)
                        {
                            action();
                        }
                    }
                    finally
                    {
                        done?.Set();
                    }
                });
            }
        }
    }
}
