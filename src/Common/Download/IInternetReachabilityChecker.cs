using RSG;

namespace Common.Download
{
    /// <summary>
    /// Resolves with whether the internet can be reached now.
    /// </summary>
    public interface IInternetReachabilityChecker
    {
        IPromise<bool> CheckReachability();
    }
}
