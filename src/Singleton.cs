/// <summary>
/// A plain class that has one instance, created when first asked for.
/// </summary>
/// <typeparam name="T">The class type</typeparam>
public class Singleton<T> where T : class, new()
{
	#region Vars
	/// <summary>
	/// The instance, null until first asked for.
	/// </summary>
	private static T s_Instance;
	#endregion

	#region Public properties
	/// <summary>
	/// The instance, created on first use.
	/// </summary>
	public static T Instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = new T();
			}
			return s_Instance;
		}
	}
	#endregion
}
