/*
 * Writes the inspector multiplier into Time.timeScale every frame, overriding other changes.
 */
using System;
using UnityEngine;

public class TimeScaler : MonoBehaviour
{
    [SerializeField]
    [Range(0.1f, 50f)]
    [Tooltip("Time scale multiplier.")]
    private float _timeScale = 1f;

    private void Update()
    {
        Time.timeScale = _timeScale;
    }
}
