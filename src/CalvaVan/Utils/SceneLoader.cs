using RSG;
using UnityEngine.SceneManagement;

namespace CalvaVan.Utils
{
    /// <summary>
    /// Loads scenes asynchronously and tells through a promise when the scene is there.
    /// </summary>
    public class SceneLoader
    {
        /// <summary>
        /// Loads the scene in place of the open ones.
        /// </summary>
        public IPromise LoadScene(string sceneName)
        {
            return LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>
        /// The promise resolves once the scene is loaded, so its objects have run Awake.
        /// </summary>
        public IPromise LoadScene(string sceneName, LoadSceneMode mode)
        {
            var promise = new Promise();
            SceneManager.LoadSceneAsync(sceneName, mode).completed += operation => promise.Resolve();
            return promise.WithName("LoadScene " + sceneName);
        }
    }
}
