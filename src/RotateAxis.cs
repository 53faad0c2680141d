/*
 * Turns the object every frame by _axis degrees per second around each local Euler axis.
 */
using UnityEngine;

public class RotateAxis : MonoBehaviour
{
    [SerializeField]
    private Vector3 _axis;

    private Transform _myTransform;

    private void Awake() {
        _myTransform = transform;
    }

    private void Update() {
        _myTransform.localEulerAngles += _axis*Time.deltaTime;
    }
}
