/*
 * Destroys its game object _duration seconds after Start, 3 by default.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private float _duration = 3f;

    #endregion

    void Start()
    {
        Destroy(gameObject, _duration);
    }
}
