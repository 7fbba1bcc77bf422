using UnityEngine;

/// <summary>
/// Hides a serialized field in the inspector while a bool field of the same object is true.
/// </summary>
public class ConditionalHideAttribute : PropertyAttribute
{
	#region Public fields
	/// <summary>
	/// The name of the bool field that hides this one.
	/// </summary>
	public readonly string ConditionalSourceField;
	#endregion

	#region Constructors
	/// <summary>
	/// Hidden while the named bool field is true.
	/// </summary>
	/// <param name="conditionalSourceField">The name of the bool field</param>
	public ConditionalHideAttribute(string conditionalSourceField)
	{
		ConditionalSourceField = conditionalSourceField;
	}
	#endregion
}
