/*
 * Component whose Start and Update are both empty, so it has no behaviour.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
