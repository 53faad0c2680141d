/*
 * Inspector attribute that only stores the name of another serialized property, for a property
 * drawer to read.
 */
using UnityEngine;

namespace Common
{
    public class ShowWhenAttribute : PropertyAttribute
    {
        public readonly string PropertyName;

        public ShowWhenAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }
    }
}
