using System.Collections;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Lets code that is not a MonoBehaviour run coroutines on one that lives across scenes.
    /// </summary>
    public interface ICoroutineProvider
    {
        Coroutine StartCoroutine(IEnumerator routine);

        void StopCoroutine(Coroutine routine);
    }
}
