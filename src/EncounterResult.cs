/// <summary>
/// How the last encounter ended, as the map keeps it until the player is back on it.
/// </summary>
public enum EncounterResult
{
    None,
    Fail,
    Succes
}
