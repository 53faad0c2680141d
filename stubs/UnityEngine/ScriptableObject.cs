// Stand-in for UnityEngine.ScriptableObject: a data asset; OnEnable is sent when it is made.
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
            ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = type.Name;
            EngineHost.Send(asset, "Awake");
            EngineHost.Send(asset, "OnEnable");
            return asset;
        }
    }
}
