namespace TelraTia.BelnoTra
{
	/// <summary>
	/// Marks a component as an element of the toolkit.
	/// </summary>
	public interface IBUIElement
	{
	}
}
