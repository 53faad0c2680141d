/// <summary>
/// What one turn of a battle decided: nothing yet, or which side has no one left standing.
/// </summary>
public enum TurnResult
{
    None,
    HeroesWon,
    EnemiesWon
}
