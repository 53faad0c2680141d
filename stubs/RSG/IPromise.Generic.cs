// Stand-in for the RSG C-Sharp-Promise library (v1.3 API): the consuming side of a promise for a value.
using System;

namespace RSG
{
    public interface IPromise<T> : IPromiseInfo
    {
        IPromise<T> WithName(string name);

        void Done();

        void Done(Action<T> onResolved);

        void Done(Action<T> onResolved, Action<Exception> onRejected);

        IPromise<T> Catch(Action<Exception> onRejected);

        IPromise<T> Then(Action<T> onResolved);

        IPromise Then(Func<T, IPromise> onResolved);

        IPromise<U> Then<U>(Func<T, U> transform);

        IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved);

        IPromise Finally(Action onComplete);
    }
}
