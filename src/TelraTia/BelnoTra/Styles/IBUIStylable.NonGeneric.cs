namespace TelraTia.BelnoTra.Styles
{
	/// <summary>
	/// Marks an element that takes a style, whatever the style's type.
	/// </summary>
	public interface IBUIStylable
	{
	}
}
