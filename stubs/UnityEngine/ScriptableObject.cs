// Stand-in for UnityEngine.ScriptableObject: a data asset; Awake and OnEnable are sent when it is made (after its fields, for a loaded one).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return CreateInstance(type, null);
        }

        /// <summary>Makes the asset, lets setFields fill its serialized fields, then sends Awake and OnEnable (as a loaded asset gets them).</summary>
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> setFields)
        {
            ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = type.Name;
            if (setFields != null)
            {
                setFields(asset);
            }
            EngineHost.Send(asset, "Awake");
            EngineHost.Send(asset, "OnEnable");
            return asset;
        }
    }
}
