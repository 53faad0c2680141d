using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;

/// <summary>What a test's scene is made of: objects with their serialized fields set, injected as a scene context would.</summary>
public static class SceneParts
{
    public static DiContainer Container
    {
        get { return UnityEngine.Object.FindObjectOfType<ProjectContext>().Container; }
    }

    /// <summary>A child object holding the component, with its serialized fields set.</summary>
    public static T Add<T>(GameObject parent, params (string Field, object Value)[] fields) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent.transform);
        return Set(go.GetComponent<T>() ?? go.AddComponent<T>(), fields);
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
            field.SetValue(target, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, value) : value);
        }
        return target;
    }

    /// <summary>The language the player chose before; the texts then need no language list.</summary>
    public static void English()
    {
        Localizer.SetLanguage("en-US");
    }

    /// <summary>What the game's messages raised, which the engine only logs.</summary>
    public static void NoExceptions()
    {
        Assert.DoesNotContain(Debug.Lines, line => line.StartsWith("Exception"));
    }

    /// <summary>Injects the scene's root, then wakes it, as a scene load does.</summary>
    public static void Open(GameObject root)
    {
        Container.InjectGameObject(root);
        root.SetActive(true);
    }

    /// <summary>A drag from one object let go over another: begin, drop on the target, end.</summary>
    public static void DragOnto(GameObject dragged, GameObject target)
    {
        PointerEventData data = new PointerEventData(EventSystem.current) { pointerDrag = dragged };
        ExecuteEvents.Execute(dragged, data, ExecuteEvents.beginDragHandler);
        ExecuteEvents.Execute(target, data, ExecuteEvents.dropHandler);
        ExecuteEvents.Execute(dragged, data, ExecuteEvents.endDragHandler);
    }
}
