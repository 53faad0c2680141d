using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cached yield instructions, so coroutines that wait the same time don't allocate each time.
/// </summary>
public static class Yielders
{
    private static readonly Dictionary<float, WaitForSeconds> _waits = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds Wait(float seconds)
    {
        WaitForSeconds wait;
        if (!_waits.TryGetValue(seconds, out wait))
        {
            wait = new WaitForSeconds(seconds);
            _waits[seconds] = wait;
        }
        return wait;
    }
}
