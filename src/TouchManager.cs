/// <summary>
/// Dispatches the touches to the game. The flow turns it off during transitions.
/// </summary>
public class TouchManager : SingletonComponent<TouchManager>
{
	#region Public properties
	/// <summary>
	/// Whether the touches are handed on.
	/// </summary>
	public bool IsHandlingTouches { get; set; } = true;
	#endregion
}
