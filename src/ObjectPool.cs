using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses short-lived objects such as effects and damage numbers: a despawned object is put away inactive
/// and the next spawn of its prefab takes it out again. The pool's own prefabs can be spawned by name.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private List<GameObject> _prefabs = new List<GameObject>();

    private readonly Dictionary<GameObject, Stack<GameObject>> _pooled = new Dictionary<GameObject, Stack<GameObject>>();

    private readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();

    private static ObjectPool _instance;

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    #endregion

    #region Functions

    public static GameObject Spawn(GameObject prefab)
    {
        return Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return _instance.Take(prefab, position, rotation);
    }

    /// <summary>
    /// Spawns the pool's prefab of that name; an unknown name is logged and gives null.
    /// </summary>
    public static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = _instance._prefabs.Find(p => p.name == prefabName);
        if (prefab == null)
        {
            Debug.LogErrorFormat("The object pool has no prefab named {0}", prefabName);
            return null;
        }
        return Spawn(prefab, position, rotation);
    }

    /// <summary>
    /// Puts the object away after the delay; an object the pool did not spawn is destroyed instead.
    /// </summary>
    public static void Despawn(GameObject instance, float delay)
    {
        _instance.StartCoroutine(_instance.PutAway(instance, delay));
    }

    private GameObject Take(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        Stack<GameObject> pooled;
        if (_pooled.TryGetValue(prefab, out pooled))
        {
            while (pooled.Count > 0)
            {
                GameObject instance = pooled.Pop();
                // Objects destroyed with their scene while put away are skipped.
                if (instance != null)
                {
                    instance.transform.position = position;
                    instance.transform.rotation = rotation;
                    instance.SetActive(true);
                    return instance;
                }
            }
        }

        GameObject created = Instantiate(prefab, position, rotation);
        _prefabOf[created] = prefab;
        return created;
    }

    private IEnumerator PutAway(GameObject instance, float delay)
    {
        yield return Yielders.Wait(delay);

        GameObject prefab;
        if (instance == null || !instance.activeSelf)
        {
            yield break;
        }
        if (!_prefabOf.TryGetValue(instance, out prefab))
        {
            Destroy(instance);
            yield break;
        }

        instance.SetActive(false);
        Stack<GameObject> pooled;
        if (!_pooled.TryGetValue(prefab, out pooled))
        {
            pooled = new Stack<GameObject>();
            _pooled[prefab] = pooled;
        }
        pooled.Push(instance);
    }

    #endregion
}
