// Stand-in for UnityEngine.SceneManagement: named scenes that the host fills, loads that finish on the next frame, sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneData
    {
        public string Name;
        public bool IsLoaded;
    }

    public struct Scene
    {
        internal readonly SceneData Data;

        internal Scene(SceneData data)
        {
            Data = data;
        }

        public string name
        {
            get { return Data == null ? null : Data.Name; }
        }

        public bool isLoaded
        {
            get { return Data != null && Data.IsLoaded; }
        }

        public bool IsValid()
        {
            return Data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            SceneData data = Data;
            return EngineHost.AllObjects().Where(go => go._scene == data && go.transform.parent == null).ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.Data == b.Data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.Data != b.Data;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.Data == Data;
        }

        public override int GetHashCode()
        {
            return Data == null ? 0 : Data.GetHashCode();
        }
    }

    public static class SceneManager
    {
        private static readonly List<SceneData> _scenes = new List<SceneData>();
        private static readonly List<(string Name, LoadSceneMode Mode, AsyncOperation Operation)> _pending = new List<(string Name, LoadSceneMode Mode, AsyncOperation Operation)>();
        private static SceneData _active;

        internal static SceneData DontDestroyScene = new SceneData { Name = "DontDestroyOnLoad", IsLoaded = true };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene> sceneUnloaded;

        public static event Action<Scene, Scene> activeSceneChanged;

        internal static SceneData ActiveSceneData
        {
            get { return _active; }
        }

        internal static void Reset()
        {
            _scenes.Clear();
            _pending.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            DontDestroyScene = new SceneData { Name = "DontDestroyOnLoad", IsLoaded = true };
            _active = new SceneData { Name = "Untitled", IsLoaded = true };
            _scenes.Add(_active);
        }

        static SceneManager()
        {
            Reset();
        }

        public static Scene GetActiveScene()
        {
            return new Scene(_active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.Data == null || !scene.Data.IsLoaded)
            {
                return false;
            }
            Scene previous = GetActiveScene();
            _active = scene.Data;
            if (activeSceneChanged != null)
            {
                activeSceneChanged(previous, scene);
            }
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(_scenes.FirstOrDefault(s => s.Name == name));
        }

        /// <summary>The scene is made at the start of the next frame, as Unity finishes an async load later.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            _pending.Add((sceneName, mode, operation));
            return operation;
        }

        internal static void CompletePendingLoads()
        {
            foreach ((string Name, LoadSceneMode Mode, AsyncOperation Operation) load in _pending.ToArray())
            {
                _pending.Remove(load);
                Load(load.Name, load.Mode);
                load.Operation.Complete();
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in _scenes.ToArray())
                {
                    Unload(old);
                }
            }
            SceneData scene = new SceneData { Name = sceneName, IsLoaded = true };
            _scenes.Add(scene);
            SceneData previous = _active;
            _active = scene;
            // A name with no registered filler still gives an empty loaded scene, while Unity
            // refuses a scene that is not in the build and returns null.
            if (EngineHost.Scenes.TryGetValue(sceneName, out Action fill))
            {
                fill();
            }
            if (mode == LoadSceneMode.Additive && previous != null && previous.IsLoaded)
            {
                _active = previous;
            }
            if (sceneLoaded != null)
            {
                sceneLoaded(new Scene(scene), mode);
            }
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName)
        {
            SceneData scene = _scenes.FirstOrDefault(s => s.Name == sceneName);
            if (scene == null)
            {
                return false;
            }
            // This unloads even the only loaded scene and makes a new empty scene active, whereas
            // Unity refuses to unload the last loaded scene.
            Unload(scene);
            return true;
        }

        private static void Unload(SceneData scene)
        {
            foreach (GameObject go in EngineHost.AllObjects().Where(go => go._scene == scene && go.transform.parent == null))
            {
                go.DestroyNow();
            }
            scene.IsLoaded = false;
            _scenes.Remove(scene);
            if (_active == scene)
            {
                _active = _scenes.LastOrDefault() ?? new SceneData { Name = "Untitled", IsLoaded = true };
            }
            if (sceneUnloaded != null)
            {
                sceneUnloaded(new Scene(scene));
            }
        }
    }
}
