using UnityEngine;

/// <summary>
/// One finger's touch, from the moment it touches the screen until it is lifted. The <see cref="TouchManager"/> hands
/// the same object on for each phase and updates its position as the finger moves.
/// </summary>
public class TouchEvent
{
	#region Constructor
	/// <summary>
	/// A touch that begins at the given screen position.
	/// </summary>
	/// <param name="position">The screen position, in pixels from the bottom left</param>
	public TouchEvent(Vector2 position)
	{
		this.position = position;
	}
	#endregion

	#region Public properties
	/// <summary>
	/// Where the finger is, in screen pixels from the bottom left.
	/// </summary>
	public Vector2 position { get; internal set; }
	#endregion
}
