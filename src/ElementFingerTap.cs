using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tap effects of one sword element; a tap shows one of them at random.
/// </summary>
[Serializable]
public class ElementFingerTap
{
    public Element.Type ElementType;

    public List<GameObject> Prefabs = new List<GameObject>();
}
