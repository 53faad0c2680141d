using UnityEngine;

/// <summary>
/// Voice clips of one asset bundle, in the player's language.
/// </summary>
[CreateAssetMenu]
public class LocalizedAudio : ScriptableObject
{
    [SerializeField, AssetBundleName]
    private string _bundle;

    public AudioClip GetClip(string clipName)
    {
        return GetFromResources(_bundle, clipName);
    }

    /// <summary>
    /// The clip as the build's resources hold it, under the bundle's folder for the current
    /// language; null when it is missing.
    /// </summary>
    public static AudioClip GetFromResources(string bundle, string clipName)
    {
        return Resources.Load<AudioClip>(bundle + "/" + Localizer.CurrentLanguageId + "/" + clipName);
    }
}
