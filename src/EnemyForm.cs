using System;

/// <summary>
/// One form an enemy can take; the form's element decides which swords hit it hard.
/// </summary>
[Serializable]
public class EnemyForm
{
    public Element.Type ElementType;
}
