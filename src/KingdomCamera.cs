using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The kingdom map's camera: it glides to a point of the map, or jumps there, keeping its distance to the
/// map, and calls back when it is there.
/// </summary>
public class KingdomCamera : MonoBehaviour
{
    /// <summary>
    /// Units a second.
    /// </summary>
    [SerializeField]
    private float _moveSpeed = 10f;

    private Coroutine _move;

    public void SetMoveSpeed(float speed)
    {
        _moveSpeed = speed;
    }

    public void MoveCameraTo(Vector3 position, bool instant)
    {
        MoveCameraTo(position, instant, null);
    }

    /// <summary>
    /// A new move replaces the one under way, whose callback then never comes.
    /// </summary>
    public void MoveCameraTo(Vector3 position, bool instant, Action onReached)
    {
        if (_move != null)
        {
            StopCoroutine(_move);
            _move = null;
        }

        Vector3 target = new Vector3(position.x, position.y, transform.position.z);
        if (instant)
        {
            transform.position = target;
            if (onReached != null)
            {
                onReached();
            }
            return;
        }
        _move = StartCoroutine(Move(target, onReached));
    }

    private IEnumerator Move(Vector3 target, Action onReached)
    {
        while (transform.position != target)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, _moveSpeed * Time.deltaTime);
            yield return null;
        }
        _move = null;
        if (onReached != null)
        {
            onReached();
        }
    }
}
