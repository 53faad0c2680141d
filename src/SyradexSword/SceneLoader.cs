/*
 * Switches between scenes with coroutines, keeping one active scene plus an optional additive
 * overlay scene. Each full switch records the outgoing scene as previous, may save progress, loads
 * the new scene additively and makes it active; _loadSceneEnumerator marks a switch in progress
 * and is cleared at its end. DoLoadScene unloads the old scene before loading behind a transition
 * object, while DoLoadSceneFirst loads first, unloads afterwards and fires the app-start signal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace SyradexSword
{
    public class SceneLoader : MonoBehaviour
    {
        [SerializeField]
        private GameObject _transitionCanvas;
        [SerializeField]
        private Image _colorTransition;

        [SerializeField, AssetBundleName]
        private string _voLocation;
        [SerializeField]
        private string _transitionVo;

        [SerializeField, SceneSelect]
        private List<string> _saveAfterScenes;

        [SerializeField]
        private UnityEventExt.StringEvent _onLevelLoaded;

        [Inject]
        private Common.Signals.AppDidStartSignal.Trigger _appDidStartTrigger;

        /// <summary>
        /// Assigned by every Awake with no duplicate check, so the last loader to wake is the one
        /// exposed.
        /// </summary>
        public static SceneLoader Instance;

        private IEnumerator _loadSceneEnumerator;
        private string _previousScene;
        private string _overlayScene;


        private void Awake()
        {
            Instance = this;
            _transitionCanvas.SetActive(false);
            // Unity gives async loading more time per frame at this priority, at the cost of frame
            // rate during loads.
            Application.backgroundLoadingPriority = ThreadPriority.High;
        }

        private void OnApplicationQuit()
        {
            Instance = null;
        }

        public void LoadScene(string sceneName, Color transitionColor)
        {
            if (SceneManager.GetActiveScene().name == sceneName)
            {
                Debug.LogFormat("Scene {0} is already loaded", sceneName);
                return;
            }

            if (_loadSceneEnumerator != null)
            {
                Debug.Log("You cannot load another scene while there is one being loaded");
                return;
            }

            // The colour is set before the coroutine starts, and the image's own GameObject serves
            // as the transition that DoLoadScene shows.
            _colorTransition.color = transitionColor;
            _loadSceneEnumerator = DoLoadScene(sceneName, _colorTransition.gameObject);
            StartCoroutine(_loadSceneEnumerator);
        }

        public void LoadScene(string sceneName, bool showTransition = true, bool withSound = true)
        {
            if (SceneManager.GetActiveScene().name == sceneName)
            {
                Debug.LogFormat("Scene {0} is already loaded", sceneName);
                return;
            }

            if (_loadSceneEnumerator != null)
            {
                Debug.Log("You cannot load another scene while there is one being loaded");
                return;
            }

            if (showTransition)
            {
                // The canvas and voice start here, ahead of the coroutine; the voice plays only
                // when a transition is shown.
                _transitionCanvas.SetActive(true);

                if (withSound)
                {
                    SoundManager.PlayVoiceFromAssetBundle(_voLocation, _transitionVo);
                }
            }

            // DoLoadScene sets the canvas active state to showTransition, so false keeps it hidden
            // during the load.
            _loadSceneEnumerator = DoLoadScene(sceneName, _transitionCanvas, showTransition);
            StartCoroutine(_loadSceneEnumerator);
        }

        public void LoadSceneFirst(string sceneName)
        {
            // Unlike the other loads, this checks neither the active scene nor a running load, and
            // replaces any stored enumerator.
            _loadSceneEnumerator = DoLoadSceneFirst(sceneName);
            StartCoroutine(_loadSceneEnumerator);
        }

        public void LoadPreviousScene()
        {
            // Like the other loads, it starts nothing while a load is running.
            if (!string.IsNullOrEmpty(_previousScene) && _loadSceneEnumerator == null)
            {
                _transitionCanvas.SetActive(true);
                _loadSceneEnumerator = DoLoadScene(_previousScene, _transitionCanvas);
                StartCoroutine(_loadSceneEnumerator);
                // StartCoroutine runs DoLoadScene up to its first yield at once, storing the
                // current scene as previous; this line clears that, so going back twice in a row
                // does nothing.
                _previousScene = null;
            }
        }

        public void LoadOverlayScene(string sceneName, Action onComplete = null)
        {
            // Overlay loads are not gated by _loadSceneEnumerator and can run alongside a full
            // switch.
            StartCoroutine(DoLoadOverlayScene(sceneName, onComplete));
        }

        public void UnloadOverlayScene()
        {
            SceneManager.UnloadScene(_overlayScene);
            _overlayScene = string.Empty;
        }

        public void SetPreviousScene(string scene)
        {
            _previousScene = scene;
        }

        private IEnumerator DoLoadSceneFirst(string sceneName)
        {
            string activeScene = SceneManager.GetActiveScene().name;
            _previousScene = activeScene;
            SaveProgress(activeScene);

            // The new scene is fully loaded before the old one is unloaded, so both exist briefly
            // and no transition object is used.
            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
            SceneManager.UnloadScene(activeScene);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            _loadSceneEnumerator = null;
            _onLevelLoaded.Invoke(sceneName);
            _appDidStartTrigger.Fire();
        }

        private IEnumerator DoLoadScene(string sceneName, GameObject transitionObject, bool showTransition = true)
        {
            string activeScene = SceneManager.GetActiveScene().name;
            _previousScene = activeScene;
            transitionObject.SetActive(showTransition);
            SaveProgress(activeScene);
            // One frame passes with the transition shown and progress saved before the old scene
            // is unloaded.
            yield return null;

            SceneManager.UnloadScene(activeScene);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
            yield return null;
            transitionObject.SetActive(false);
            // The busy marker is cleared before _onLevelLoaded fires, so a listener can start
            // another load.
            _loadSceneEnumerator = null;
            _onLevelLoaded.Invoke(sceneName);
        }

        private void SaveProgress(string activeScene)
        {
            // Saves only when leaving a listed scene with TutorialIndex at least 1; leaving one at
            // index 0 saves nothing.
            if (_saveAfterScenes.Contains(activeScene) && Player.Instance.TutorialIndex >= 1)
            {
                SaveData.Save();
            }
        }

        private IEnumerator DoLoadOverlayScene(string sceneName, Action callback = null)
        {
            // Asking for the current overlay does nothing and skips the callback; the name is
            // stored before loading finishes, so a repeat request during the load also stops here.
            if (_overlayScene == sceneName)
            {
                yield break;
            }

            if (!string.IsNullOrEmpty(_overlayScene))
            {
                UnloadOverlayScene();
            }

            _overlayScene = sceneName;
            yield return SceneManager.LoadSceneAsync(_overlayScene, LoadSceneMode.Additive);

            if (callback != null)
            {
                callback();
            }
        }
    }
}
