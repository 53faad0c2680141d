/*
 * Provides an IAndroidBackButtonController whose two registration methods ignore their arguments,
 * so no back action ever runs.
 */
namespace CalvaVan.UI
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Null pattern. Does nothing.
    /// </summary>
    public class NullAndroidBackButtonController : IAndroidBackButtonController {
        public void SetBackEventObject(GameObject target, int priority) {}

        public void SetBackEventObject(Action action, int priority) {}
    }
}
