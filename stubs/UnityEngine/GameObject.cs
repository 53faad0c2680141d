// Stand-in for UnityEngine.GameObject: components, activation (firing OnEnable/OnDisable), scene membership.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _registered;
        internal SceneData _scene;
        private Transform _transform;

        public GameObject(string name) : this(name, false, true)
        {
        }

        internal GameObject(string name, bool rect, bool register)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            Attach(_transform);
            if (register)
            {
                Register();
            }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Scene scene
        {
            get { return new Scene(_scene); }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!_registered || _destroyed || !_activeSelf)
                {
                    return false;
                }
                Transform parent = _transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Starts as null and takes any string, while in Unity a new object is tagged Untagged and
        /// setting a tag the project does not define throws.
        /// </summary>
        public string tag { get; set; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                EngineHost.ActivationChanged(this, activeInHierarchy);
            }
        }

        /// <summary>Puts a prefab-less object into the running world: its scene, Awake and OnEnable.</summary>
        internal void Register()
        {
            if (_registered)
            {
                return;
            }
            _registered = true;
            if (_scene == null)
            {
                Transform parent = _transform.parent;
                _scene = parent != null ? parent.gameObject._scene : SceneManager.ActiveSceneData;
            }
            EngineHost.Add(this);
            foreach (Transform child in _transform.Children.ToList())
            {
                child.gameObject._scene = _scene;
                child.gameObject.Register();
            }
            if (activeInHierarchy)
            {
                EngineHost.ActivationChanged(this, true);
            }
        }

        internal void MoveToScene(SceneData scene)
        {
            _scene = scene;
            foreach (Transform child in _transform.Children)
            {
                child.gameObject.MoveToScene(scene);
            }
        }

        internal void Attach(Component component)
        {
            component._gameObject = this;
            if (component.name == null)
            {
                component.name = name;
            }
            ComponentList.Add(component);
        }

        internal void ReplaceTransform(Transform replacement)
        {
            Transform old = _transform;
            replacement._gameObject = this;
            replacement.CopyFrom(old);
            ComponentList[ComponentList.IndexOf(old)] = replacement;
            _transform = replacement;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            if (type == typeof(RectTransform))
            {
                if (!(_transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return _transform;
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.name = name;
            Attach(component);
            if (_registered && activeInHierarchy)
            {
                EngineHost.Awaken(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in ComponentList)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return ComponentList.Where(c => c is T && !c._destroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !_activeSelf)
            {
                return;
            }
            found.AddRange(GetComponents<T>());
            foreach (Transform child in _transform.Children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Matches the whole name only, while Unity's GameObject.Find treats a name containing '/'
        /// as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return EngineHost.AllObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        internal override void DestroyNow()
        {
            if (_destroyed)
            {
                return;
            }
            foreach (Transform child in _transform.Children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            if (_registered && activeInHierarchy)
            {
                EngineHost.ActivationChanged(this, false);
            }
            _destroyed = true;
            foreach (Component c in ComponentList.ToList())
            {
                c.DestroyNow();
            }
            if (_transform.parent != null)
            {
                _transform.parent.Children.Remove(_transform);
            }
            EngineHost.Remove(this);
        }
    }
}
