using UnityEngine;

/// <summary>
/// Shows a serialized field in the inspector only while a bool field of the same object is true.
/// </summary>
public class ConditionalShowAttribute : PropertyAttribute
{
	#region Public fields
	/// <summary>
	/// The name of the bool field that shows this one.
	/// </summary>
	public readonly string ConditionalSourceField;
	#endregion

	#region Constructors
	/// <summary>
	/// Shown while the named bool field is true.
	/// </summary>
	/// <param name="conditionalSourceField">The name of the bool field</param>
	public ConditionalShowAttribute(string conditionalSourceField)
	{
		ConditionalSourceField = conditionalSourceField;
	}
	#endregion
}
