/// <summary>
/// The hero whose face a tutorial balloon shows; None leaves the faces as they are.
/// </summary>
public enum BalloonCharacter
{
    None,
    Prohyas,
    Vambre
}
