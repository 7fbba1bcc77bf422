namespace TelraTia.BelnoTra.Utilities
{
	/// <summary>
	/// The platforms a build targets.
	/// </summary>
	public enum eTargetPlatform
	{
		Android,
		iOS,
		AppleTV,
		Other
	}
}
