/*
 * Holds the element multiplier table and a clamped statistic value. The table is indexed by the
 * enum's underlying values, so the order of the Type members must match its rows and columns.
 */
using SyradexSword;
using UnityEngine;

public static class Element
{
    [System.Serializable]
    public enum Type
    {
        None,
        Single,
        Multi, 
        Trap, 
        Charm
    }

    /// <summary>
    /// Lists every element except None.
    /// </summary>
    public static Type[] Types = {Type.Single, Type.Multi, Type.Trap, Type.Charm};

    private static readonly float[,] Multiplier = 
    {
        {1f, 1f, 1f, 1f, 1f},
        {1f, 3f, 1f, 1f, 1f},
        {1f, 1f, 3f, 1f, 1f},
        {1f, 1f, 1f, 3f, 1f},
        {1f, 1f, 1f, 1f, 3f},
    };

    public static float GetMultiplier(Type attack, Type target)
    {
        // For example, Trap against Trap reads row 3, column 3 and gives 3; mismatched types give
        // 1.
        return Multiplier[(int) attack, (int) target];
    }

    public static bool IsStronger(Type attack, Type target)
    {
        return GetMultiplier(attack, target) > 1f;
    }
}

[System.Serializable]
public struct Statistic
{
    public float Current
    {
        get { return _current; }
        // Negative values are clamped, so setting -5 stores 0; Maximum has no such limit.
        set { _current = Mathf.Max(0f, value); }
    }

    [SerializeField, HideInInspector]
    private float _current;

    public float Maximum;
}
