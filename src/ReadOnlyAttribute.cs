using UnityEngine;

/// <summary>
/// Shows a serialized field in the inspector without letting it be edited: its value comes from elsewhere.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
