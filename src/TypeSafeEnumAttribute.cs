using System;

using UnityEngine;

/// <summary>
/// This attribute can be used to display a variable in the inspector as a drop-down menu of
/// options. Useful for allowing designers to select an enumeration in a safe, type-checked way via
/// a drop-down instead of risk typos when entering the enumeration as text in the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TypeSafeEnumAttribute : PropertyAttribute
{
    /// <summary>
    /// This holds the type whose values the inspector shows in the drop-down; it is fixed when the
    /// attribute is applied.
    /// </summary>
    public readonly Type Type;

    public TypeSafeEnumAttribute(Type type)
    {
        Type = type;
    }
}
