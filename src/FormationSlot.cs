using System;
using System.Collections.Generic;

/// <summary>
/// The enemies one spawn slot of a formation picks from; an empty list leaves the slot empty.
/// </summary>
[Serializable]
public class FormationSlot
{
    public List<Enemy> Enemies = new List<Enemy>();
}
