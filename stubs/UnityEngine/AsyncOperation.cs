// Stand-in for UnityEngine.AsyncOperation: a yieldable operation the engine completes on a later frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            if (completed != null)
            {
                completed(this);
            }
        }
    }
}
