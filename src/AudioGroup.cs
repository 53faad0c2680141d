/// <summary>
/// The channel a sound plays on: music, effects or voice.
/// </summary>
public enum AudioGroup
{
    Music,
    Sfx,
    Voice
}
