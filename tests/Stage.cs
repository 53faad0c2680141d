using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Makes objects as a scene or prefab file holds them (those files are not written): a child with its
/// component and serialized fields, made under an inactive root so Awake sees the fields.
/// </summary>
public static class Stage
{
    /// <summary>A child object; the child of a prefab (an object in no scene) is part of the prefab.</summary>
    public static GameObject Object(GameObject parent, string name, bool active = true)
    {
        GameObject go = parent == null || !parent.scene.IsValid() ? EngineHost.Prefab(name) : new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        go.SetActive(active);
        return go;
    }

    public static T Child<T>(GameObject parent, params (string Field, object Value)[] fields) where T : Component
    {
        return Add<T>(Object(parent, typeof(T).Name), fields);
    }

    public static T Add<T>(GameObject go, params (string Field, object Value)[] fields) where T : Component
    {
        T component = go.GetComponent<T>() ?? go.AddComponent<T>();
        return Set(component, fields);
    }

    /// <summary>A prefab (outside every scene) holding the component.</summary>
    public static T Prefab<T>(string name, params (string Field, object Value)[] fields) where T : Component
    {
        return Add<T>(EngineHost.Prefab(name), fields);
    }

    public static T Asset<T>(params (string Field, object Value)[] fields) where T : ScriptableObject
    {
        return Set(ScriptableObject.CreateInstance<T>(), fields);
    }

    public static T Set<T>(T target, params (string Field, object Value)[] fields)
    {
        foreach ((string name, object value) in fields)
        {
            FieldInfo field = null;
            for (Type type = target.GetType(); field == null; type = type.BaseType)
            {
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            }
            field.SetValue(target, value);
        }
        return target;
    }

    public static object Get(object target, string name)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return field.GetValue(target);
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

}
