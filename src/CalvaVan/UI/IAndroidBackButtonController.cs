using System;
using UnityEngine;

namespace CalvaVan.UI
{
    /// <summary>
    /// Registers what the Android back button acts on: an object to click or an action, with a
    /// priority.
    /// </summary>
    public interface IAndroidBackButtonController
    {
        void SetBackEventObject(GameObject target, int priority);

        void SetBackEventObject(Action action, int priority);
    }
}
