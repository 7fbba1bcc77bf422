namespace TelraTia.BelnoTra
{
	/// <summary>
	/// An image of the toolkit shown in shades of gray.
	/// </summary>
	public class BUIGrayscaleImage : BUIImage
	{
	}
}
