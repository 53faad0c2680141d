// The host's side of the engine stand-in: runs frames (Start, Update, coroutines, late ticks, destroys) as Unity's player loop would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();

        /// <summary>What each named scene holds: called when the scene loads, with it active for the new objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>Runs at the start of every frame (the Dispatcher's queue, the tweens); its handlers stay across Reset.</summary>
        public static event Action BeforeFrame;

        private static readonly System.Threading.AsyncLocal<int> _run = new System.Threading.AsyncLocal<int>();
        private static int _runs;

        /// <summary>
        /// Which run since the last Reset the calling code belongs to. It flows, as the execution context does, into
        /// the threads that work begun in the run hands on to (such as a web request's callback), so their work can be
        /// told from the current run's.
        /// </summary>
        public static int Run
        {
            get { return _run.Value; }
        }

        private static string _persistentDataPath;

        public static string PersistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-persistent");
                }
                System.IO.Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        /// <summary>Destroys every object, as quitting does, then forgets every scene and logged line, restarts the clock and begins a new Run (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            _objects.Clear();
            _destroyQueue.Clear();
            lock (Debug.Lines)
            {
                Debug.Lines.Clear();
            }
            Scenes.Clear();
            _run.Value = ++_runs;
            Time.Reset();
            Application.QuitRequested = false;
            SceneManager.Reset();
            PlayerPrefs.Reload();
            Resources.Reset();
            Input.Reset();
            EventSystems.EventSystem.Reset();
        }

        public static void Frame()
        {
            Time.Advance();
            if (BeforeFrame != null)
            {
                BeforeFrame();
            }
            SceneManager.CompletePendingLoads();
            foreach (MonoBehaviour mb in Behaviours())
            {
                // An object destroyed with no delay (in Awake, say) gets no Start.
                if (!mb._started && mb._awoken && mb.isActiveAndEnabled && !mb._destroyed && !DestroyDue(mb) && !DestroyDue(mb.gameObject))
                {
                    mb._started = true;
                    object result = Send(mb, "Start");
                    if (result is System.Collections.IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb._started && mb.isActiveAndEnabled && !mb._destroyed)
                {
                    Send(mb, "Update");
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                foreach (Coroutine c in mb._coroutines.ToArray())
                {
                    c.Tick();
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb._started && mb.isActiveAndEnabled && !mb._destroyed)
                {
                    Send(mb, "LateUpdate");
                }
            }
            foreach (KeyValuePair<Object, float> entry in _destroyQueue.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    _destroyQueue.Remove(entry);
                    entry.Key.DestroyNow();
                }
            }
        }

        /// <summary>Runs frames until done() holds or the seconds of real time run out; tells which.</summary>
        public static bool RunUntil(Func<bool> done, float seconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Frame();
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Sends a lifecycle message to every behaviour, as Unity sends OnApplicationPause and OnApplicationQuit.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.isActiveAndEnabled)
                {
                    Send(mb, message, args);
                }
            }
        }

        /// <summary>Makes a prefab: an object outside every scene that gets no messages until it is instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, false, false);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return _objects.ToArray();
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in _objects.ToArray())
            {
                foreach (Component c in go.ComponentList.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        internal static void Add(GameObject go)
        {
            _objects.Add(go);
        }

        internal static void Remove(GameObject go)
        {
            _objects.Remove(go);
        }

        private static bool DestroyDue(Object obj)
        {
            return _destroyQueue.Exists(entry => entry.Key == obj && entry.Value <= Time.time);
        }

        internal static void QueueDestroy(Object obj, float when)
        {
            if (!obj._destroyQueued)
            {
                obj._destroyQueued = true;
                _destroyQueue.Add(new KeyValuePair<Object, float>(obj, when));
            }
        }

        /// <summary>Awake (once) and OnEnable for a component whose object is active.</summary>
        internal static void Awaken(Component component)
        {
            if (!(component is MonoBehaviour mb) || component._destroyed)
            {
                return;
            }
            if (!mb._awoken)
            {
                mb._awoken = true;
                Send(mb, "Awake");
            }
            if (mb._enabled && !mb._destroyed && mb.gameObject.activeInHierarchy)
            {
                Send(mb, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (Component c in go.ComponentList.ToArray())
            {
                if (!(c is MonoBehaviour mb))
                {
                    continue;
                }
                if (active)
                {
                    Awaken(mb);
                }
                else if (mb._awoken)
                {
                    mb.StopAllCoroutines();
                    if (mb._enabled)
                    {
                        Send(mb, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.Children.ToArray())
            {
                if (child.gameObject._activeSelf)
                {
                    ActivationChanged(child.gameObject, active);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour, bool enabled)
        {
            if (!(behaviour is MonoBehaviour mb) || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (enabled)
            {
                Awaken(mb);
            }
            else if (mb._awoken)
            {
                Send(mb, "OnDisable");
            }
        }

        internal static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour mb && mb._awoken)
            {
                if (!mb.gameObject._destroyed && mb.isActiveAndEnabled)
                {
                    Send(mb, "OnDisable");
                }
                mb.StopAllCoroutines();
                Send(mb, "OnDestroy");
            }
        }

        /// <summary>Calls a message method found by name, as Unity does; exceptions are logged, not thrown.</summary>
        internal static object Send(object target, string message, params object[] args)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + message + "/" + args.Length;
            if (!_messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                _messages[key] = method;
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
