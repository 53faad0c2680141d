using UnityEngine;

/// <summary>
/// Marks a string field that holds a parameter name of the animator stored in the named field.
/// </summary>
public class AnimParamsAttribute : PropertyAttribute
{
    public readonly string AnimatorFieldName;

    public AnimParamsAttribute(string animatorFieldName)
    {
        AnimatorFieldName = animatorFieldName;
    }
}
