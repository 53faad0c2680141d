using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the object it is on, the camera, with a punch that dies out over a short time; the object
/// ends where it was.
/// </summary>
public class Screenshake : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private float _duration = 0.2f;

    private Vector3 _restPosition;
    private Coroutine _punch;

    #endregion

    #region Functions

    /// <summary>
    /// A punch during another starts over from the rest position.
    /// </summary>
    public void DoPunch(float strength)
    {
        if (_punch != null)
        {
            StopCoroutine(_punch);
            transform.localPosition = _restPosition;
        }

        _restPosition = transform.localPosition;
        _punch = StartCoroutine(Punch(strength));
    }

    private IEnumerator Punch(float strength)
    {
        float timer = 0f;
        while (timer < _duration)
        {
            timer += Time.deltaTime;

            // The offset shrinks from the full strength to nothing.
            Vector3 offset = Random.insideUnitCircle * strength * (1f - timer / _duration);
            transform.localPosition = _restPosition + offset;

            yield return null;
        }

        transform.localPosition = _restPosition;
        _punch = null;
    }

    #endregion
}
