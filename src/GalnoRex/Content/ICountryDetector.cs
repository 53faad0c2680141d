using RSG;

namespace GalnoRex.Content
{
    /// <summary>
    /// Finds the player's country code.
    /// </summary>
    public interface ICountryDetector
    {
        IPromise<string> DetectCountry();
    }
}
