using UnityEngine;

namespace Common.Download
{
    /// <summary>
    /// Where the reachability checkers look: the IPv4 and IPv6 addresses the ping checker pings and
    /// the file the download checker fetches.
    /// </summary>
    [CreateAssetMenu]
    public class ReachabilitySettings : ScriptableObject
    {
        #region Fields

        [SerializeField]
        private string _pingAddressIpv4;

        [SerializeField]
        private string _pingAddressIpv6;

        [SerializeField, UrlField]
        private string _downloadUrl;

        #endregion

        #region Properties

        public string PingAddressIpv4
        {
            get { return _pingAddressIpv4; }
        }

        public string PingAddressIpv6
        {
            get { return _pingAddressIpv6; }
        }

        public string DownloadUrl
        {
            get { return _downloadUrl; }
        }

        #endregion
    }
}
