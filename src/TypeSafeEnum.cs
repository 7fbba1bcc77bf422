using System.Reflection;

/// <summary>
/// Base of the string-backed enumerations: each value is a public static readonly field of the derived class, and its
/// string value is the name of that field. The derived classes give the implicit conversions to and from string.
/// </summary>
public abstract class TypeSafeEnum
{
	#region Vars
	/// <summary>
	/// The string value, found on first use.
	/// </summary>
	private string m_Value;
	#endregion

	#region Public properties
	/// <summary>
	/// The string value: the name of the static field that holds this value.
	/// </summary>
	public string Value
	{
		get
		{
			if(m_Value == null)
			{
				foreach(FieldInfo fieldInfo in GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					if(ReferenceEquals(fieldInfo.GetValue(null), this))
					{
						m_Value = fieldInfo.Name;
						break;
					}
				}
			}
			return m_Value;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// The string value.
	/// </summary>
	public override string ToString()
	{
		return Value;
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// The value of the given type whose string value is the given one, or null when none is.
	/// </summary>
	/// <typeparam name="T">The enumeration type</typeparam>
	/// <param name="value">The string value</param>
	protected static T CastedImplicitOperator<T>(string value) where T : TypeSafeEnum
	{
		foreach(FieldInfo fieldInfo in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if(fieldInfo.FieldType == typeof(T) && fieldInfo.Name == value)
			{
				return (T)fieldInfo.GetValue(null);
			}
		}
		return null;
	}
	#endregion
}
