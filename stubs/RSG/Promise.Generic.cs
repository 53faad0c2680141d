// Stand-in for the RSG C-Sharp-Promise library (v1.3 API): a promise for a value of type T.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public class Promise<T> : IPromise<T>, IPendingPromise<T>, IPromiseInfo
    {
        private T _resolveValue;
        private Exception _rejectionException;
        private List<Action<T>> _resolveHandlers = new List<Action<T>>();
        private List<Action<Exception>> _rejectHandlers = new List<Action<Exception>>();

        /// <summary>
        /// The library also has a constructor that takes a resolver callback and runs it at once
        /// with Resolve and Reject; this stub has only this empty one.
        /// </summary>
        public Promise()
        {
            CurState = PromiseState.Pending;
            Id = Promise.NextId();
        }

        public int Id { get; private set; }

        /// <summary>
        /// The library gives the promises made by Then, Catch and Finally this promise's name. In
        /// this stub they start without a name.
        /// </summary>
        public string Name { get; private set; }

        public PromiseState CurState { get; private set; }

        public static IPromise<T> Resolved(T value)
        {
            var promise = new Promise<T>();
            promise.Resolve(value);
            return promise;
        }

        public static IPromise<T> Rejected(Exception ex)
        {
            var promise = new Promise<T>();
            promise.Reject(ex);
            return promise;
        }

        public static IPromise<T> Race(params IPromise<T>[] promises)
        {
            return Race((IEnumerable<IPromise<T>>)promises);
        }

        public static IPromise<T> Race(IEnumerable<IPromise<T>> promises)
        {
            var list = promises.ToList();
            if (list.Count == 0)
            {
                throw new ArgumentException("At least 1 input promise must be provided for Race", "promises");
            }
            var result = new Promise<T>();
            foreach (var promise in list)
            {
                promise.Done(
                    value =>
                    {
                        if (result.CurState == PromiseState.Pending)
                        {
                            result.Resolve(value);
                        }
                    },
                    ex =>
                    {
                        if (result.CurState == PromiseState.Pending)
                        {
                            result.Reject(ex);
                        }
                    });
            }
            return result;
        }

        public IPromise<T> WithName(string name)
        {
            Name = name;
            return this;
        }

        public void Resolve(T value)
        {
            Settle(PromiseState.Resolved);
            _resolveValue = value;
            var handlers = _resolveHandlers;
            ClearHandlers();
            foreach (var handler in handlers)
            {
                handler(value);
            }
        }

        public void Reject(Exception ex)
        {
            Settle(PromiseState.Rejected);
            _rejectionException = ex;
            var handlers = _rejectHandlers;
            ClearHandlers();
            foreach (var handler in handlers)
            {
                handler(ex);
            }
        }

        public void Done()
        {
            Done(value => { }, ex => Promise.PropagateUnhandledException(this, ex));
        }

        public void Done(Action<T> onResolved)
        {
            Done(onResolved, ex => Promise.PropagateUnhandledException(this, ex));
        }

        public void Done(Action<T> onResolved, Action<Exception> onRejected)
        {
            AddHandlers(
                value => Promise.Guard(this, () => onResolved(value)),
                ex => Promise.Guard(this, () => onRejected(ex)));
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var result = new Promise<T>();
            AddHandlers(
                result.Resolve,
                ex => RunThenResolve(result, () => onRejected(ex), default(T)));
            return result;
        }

        public IPromise<T> Then(Action<T> onResolved)
        {
            var result = new Promise<T>();
            AddHandlers(value => RunThenResolve(result, () => onResolved(value), value), result.Reject);
            return result;
        }

        public IPromise Then(Func<T, IPromise> onResolved)
        {
            var result = new Promise();
            AddHandlers(value => Promise.Chain(result, () => onResolved(value)), result.Reject);
            return result;
        }

        public IPromise<U> Then<U>(Func<T, U> transform)
        {
            var result = new Promise<U>();
            AddHandlers(
                value =>
                {
                    U converted;
                    try
                    {
                        converted = transform(value);
                    }
                    catch (Exception ex)
                    {
                        result.Reject(ex);
                        return;
                    }
                    result.Resolve(converted);
                },
                result.Reject);
            return result;
        }

        public IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved)
        {
            var result = new Promise<U>();
            AddHandlers(value => Promise.Chain(result, () => onResolved(value)), result.Reject);
            return result;
        }

        public IPromise Finally(Action onComplete)
        {
            var result = new Promise();
            AddHandlers(
                value => Promise.RunThenResolve(result, onComplete),
                ex => Promise.RunThenResolve(result, onComplete));
            return result;
        }

        // Runs a callback, then resolves the result with the given value; a throwing callback rejects it instead.
        private static void RunThenResolve(Promise<T> result, Action action, T value)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                result.Reject(ex);
                return;
            }
            result.Resolve(value);
        }

        private void Settle(PromiseState state)
        {
            if (CurState != PromiseState.Pending)
            {
                throw new PromiseStateException("Attempt to settle a promise that is already in state: " + CurState + ", a promise can only be settled when it is still in state: " + PromiseState.Pending);
            }
            CurState = state;
        }

        private void ClearHandlers()
        {
            _resolveHandlers = null;
            _rejectHandlers = null;
        }

        private void AddHandlers(Action<T> onResolved, Action<Exception> onRejected)
        {
            if (CurState == PromiseState.Resolved)
            {
                onResolved(_resolveValue);
            }
            else if (CurState == PromiseState.Rejected)
            {
                onRejected(_rejectionException);
            }
            else
            {
                _resolveHandlers.Add(onResolved);
                _rejectHandlers.Add(onRejected);
            }
        }
    }
}
