/*
 * Shows a countdown split into hours, minutes and seconds text fields. SetTimeState fixes an end
 * time against Time.realtimeSinceStartup. When running, a coroutine refreshes the display about
 * once a second until that time passes and then calls the completion callback. Otherwise the given
 * duration is shown once, frozen.
 */
using System;
using TMPro;
using UnityEngine;
using System.Collections;

namespace Common
{
    public class TimerView : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _hours;
        [SerializeField]
        private TMP_Text _minutes;
        [SerializeField]
        private TMP_Text _seconds;

        private float _endTime = 0.0f;
        private bool _isRunning;
        private Action _onComplete;

        public void SetTimeState(float time, bool isRunning, Action onComplete)
        {
            _onComplete = onComplete;
            _endTime = Time.realtimeSinceStartup + time;
            _isRunning = isRunning;
            if (isRunning)
            {
                StartCoroutine(CalculateTimeRoutine());
            }
            else
            {
                SetTimer(TimeSpan.FromSeconds(time));
            }
        }

        /// <summary>
        /// Unity stops coroutines when the object is disabled, so the countdown is restarted here
        /// on re-enable against the same end time.
        /// </summary>
        private void OnEnable()
        {
            if (_isRunning)
            {
                StartCoroutine(CalculateTimeRoutine());
            }
        }

        private IEnumerator CalculateTimeRoutine()
        {
            WaitForSeconds wait = new WaitForSeconds(1);
            while(Time.realtimeSinceStartup <= _endTime && _isRunning)
            {
                var timeLeft = _endTime - Time.realtimeSinceStartup;
                
                var time = timeLeft < 0 ? TimeSpan.FromSeconds(0) : TimeSpan.FromSeconds(_endTime - (Time.realtimeSinceStartup));
                SetTimer(time);
                yield return wait;
            }
            _onComplete?.Invoke();
        }

        private void SetTimer(TimeSpan time)
        {
            // Days are folded into hours: 90061 seconds shows 25, 01, 01.
            _hours.text = (time.Hours + 24 * time.Days).ToString("00");
            _minutes.text = time.Minutes.ToString("00");
            _seconds.text = time.Seconds.ToString("00");
        }
    }
}
