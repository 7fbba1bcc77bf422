/// <summary>
/// Something that takes touches from the <see cref="TouchManager"/> through a <see cref="TouchableComponent"/>: it is
/// offered each touch that begins on it, and gets the later phases of the touches it takes.
/// </summary>
public interface ITouchable
{
	/// <summary>
	/// A touch began on this touchable.
	/// </summary>
	/// <param name="evt">The touch</param>
	/// <returns>True to take the touch, and so get its moves and its end</returns>
	bool OnTouchBegan(TouchEvent evt);

	/// <summary>
	/// A touch this touchable took moved.
	/// </summary>
	/// <param name="evt">The touch</param>
	void OnTouchMoved(TouchEvent evt);

	/// <summary>
	/// A touch this touchable took ended: the finger was lifted.
	/// </summary>
	/// <param name="evt">The touch</param>
	void OnTouchEnded(TouchEvent evt);
}
