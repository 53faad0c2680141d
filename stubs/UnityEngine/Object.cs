// Stand-in for UnityEngine.Object: identity, destruction (a destroyed object compares equal to null), Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;

        internal bool _destroyed;
        internal bool _destroyQueued;

        private string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = IsNull(a);
            bool bIsNull = IsNull(b);
            if (aIsNull || bIsNull)
            {
                return aIsNull && bIsNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            EngineHost.QueueDestroy(obj, Time.time + t);
        }

        internal virtual void DestroyNow()
        {
            _destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child object's whole root tree is moved here, whereas Unity only accepts a root
            // GameObject or a component on one, and otherwise warns and leaves it where it is.
            GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
            if (go != null)
            {
                go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (type.IsAssignableFrom(typeof(GameObject)) && go.activeInHierarchy)
                {
                    return go;
                }
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                Component c = go.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go.activeInHierarchy)
                {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // worldPositionStays is ignored: the clone always takes the original's local position
            // under parent, as Unity does only when the flag is false.
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = (T)Instantiate((Object)original, null);
            Transform t = clone is GameObject g ? g.transform : ((Component)(Object)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = Instantiate(original, position, rotation);
            Transform t = clone is GameObject g ? g.transform : ((Component)(Object)clone).transform;
            t.SetParent(parent);
            return clone;
        }

        private static Object Instantiate(Object original, Transform parent)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is ScriptableObject)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject sourceGo = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject cloneGo = CloneTree(sourceGo, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            cloneGo.name = sourceGo.name + "(Clone)";
            if (parent != null)
            {
                cloneGo.transform.SetParent(parent);
            }
            // Only local position and scale are carried over, here and for each child in
            // CloneTree, while Unity's Instantiate also copies rotation.
            cloneGo.transform.localPosition = sourceGo.transform.localPosition;
            cloneGo.transform.localScale = sourceGo.transform.localScale;
            cloneGo.Register();
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, source.transform is RectTransform, false);
            clone._activeSelf = source._activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            if (source.transform is RectTransform srcRect)
            {
                RectTransform dstRect = (RectTransform)clone.transform;
                dstRect.sizeDelta = srcRect.sizeDelta;
                dstRect.anchoredPosition = srcRect.anchoredPosition;
                dstRect.anchorMin = srcRect.anchorMin;
                dstRect.anchorMax = srcRect.anchorMax;
                dstRect.pivot = srcRect.pivot;
            }
            foreach (Component c in source.ComponentList)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.name = c.name;
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.Children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(clone.transform);
                childClone.transform.localPosition = child.localPosition;
                childClone.transform.localScale = child.localScale;
            }
            return clone;
        }

        private static readonly HashSet<string> HiddenFields = new HashSet<string> { "_gameObject", "_name", "_id", "_destroyed", "_destroyQueued", "_awoken", "_started", "_enabled", "_coroutines" };

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                // Every instance field is copied, private and [NonSerialized] ones included,
                // whereas Unity's Instantiate copies only serialized fields and leaves the rest as
                // the new object's constructor set them.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (HiddenFields.Contains(f.Name) && f.DeclaringType.Namespace == "UnityEngine")
                    {
                        continue;
                    }
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
            }
            ((Object)target).name = ((Object)source).name;
        }

        /// <summary>A reference into the copied tree points at its copy; collections are copied and UnityEvents start empty, as Unity's serialized copy does.</summary>
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map != null && map.TryGetValue(o, out Object mapped) ? mapped : value;
            }
            if (value is Events.UnityEventBase)
            {
                return Activator.CreateInstance(value.GetType(), true);
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                if (copy.Rank == 1)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            Type type = value.GetType();
            if (value is IList list && type.IsGenericType && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            if (value is IDictionary dictionary && type.IsGenericType && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy[entry.Key] = Remap(entry.Value, map);
                }
                return copy;
            }
            return value;
        }
    }
}
