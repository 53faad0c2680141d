/*
 * Holds backend connection settings as a Unity asset, created from the Create menu and edited in
 * the inspector. The serialized strings are read as they are, while the app version and the config
 * URI are parsed from two of them each time the asset is enabled, so those two getters depend on
 * OnEnable having run.
 */
using UnityEngine;

namespace GalnoRex {
    [CreateAssetMenu]
    public class BackendSettings : ScriptableObject {

        [Tooltip("The Uri where the backend config can be found")]
        [SerializeField, UrlField]
        private string _contentPath;

        [SerializeField, UrlField]
        private string _apiBasePath;

        [SerializeField]
        private string _crashReportingId;
        
        [SerializeField, SceneSelect]
        private string _updateRequiredScene;

        [SerializeField]
        private string _appVersionString;
        
        /// <summary>
        /// Not serialized, so both of these are null until OnEnable fills them.
        /// </summary>
        private System.Version _appVersion;
        private System.Uri _backendConfigUri;
        
        public string ApiBasePath {
            get { return _apiBasePath; }
        }
        
        public System.Uri BackendConfigUri {
            get { return _backendConfigUri; }
        }

        public string CrashReportingId {
            get { return _crashReportingId; }
        }

        public string UpdateRequiredScene {
            get { return _updateRequiredScene; }
        }

        public System.Version AppVersion {
            get { return _appVersion; }
        }

        /// <summary>
        /// Runs on each enable. System.Version and System.Uri throw on an empty or badly formed
        /// string, so a bad inspector value fails here and not at first use. The config URI is the
        /// content path followed by "/config".
        /// </summary>
        private void OnEnable() {
            _appVersion = new System.Version(_appVersionString);
            _backendConfigUri = new System.Uri(_contentPath + "/config");
        }
    }
}
