// Stand-in for the RSG C-Sharp-Promise library (v1.3 API): the consuming side of a non-generic promise.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise : IPromiseInfo
    {
        IPromise WithName(string name);

        void Done();

        void Done(Action onResolved);

        void Done(Action onResolved, Action<Exception> onRejected);

        IPromise Catch(Action<Exception> onRejected);

        IPromise Then(Action onResolved);

        IPromise Then(Func<IPromise> onResolved);

        IPromise<U> Then<U>(Func<IPromise<U>> onResolved);

        IPromise ThenAll(Func<IEnumerable<IPromise>> chain);
    }
}
