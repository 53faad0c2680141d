/// <summary>
/// One wave of an encounter: the enemy prefab for each spawn slot (null where the slot stays empty) and the
/// budget points the wave cost.
/// </summary>
public class Wave
{
    public Enemy[] Enemies { get; set; }

    public float PointCost { get; set; }
}
