/*
 * Relays Unity's quit and pause callbacks as Zenject signals, with a pause flag of false firing
 * the resume signal. It also lends this MonoBehaviour's coroutine runner to code that only holds
 * an ICoroutineProvider.
 */
using UnityEngine;
using System.Collections;
using Zenject;
using Common.Http;
using Common.Http.Request;
using Common.Content;
using Common.Signals;

namespace Common.Signals
{
    public class UnityBridge : MonoBehaviour, ICoroutineProvider
    {
        [Inject] AppDidPauseSignal.Trigger _appDidPauseTrigger;
        [Inject] AppDidResumeSignal.Trigger _appDidResumeTrigger;
        [Inject] AppWillQuitSignal.Trigger _appWillQuitTrigger;

		private void OnApplicationQuit()
        {
			_appWillQuitTrigger.Fire();
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                _appDidPauseTrigger.Fire();
            }
            else
            {
                _appDidResumeTrigger.Fire();
            }
        }

        Coroutine ICoroutineProvider.StartCoroutine(IEnumerator routine)
        {
            // The explicit interface member calls the inherited MonoBehaviour method, not itself,
            // so there is no recursion.
            return StartCoroutine(routine);
        }

        void ICoroutineProvider.StopCoroutine(Coroutine routine)
        {
            StopCoroutine(routine);
        }
    }
}
