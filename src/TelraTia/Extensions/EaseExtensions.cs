namespace TelraTia.Extensions
{
	/// <summary>
	/// Easing helpers.
	/// </summary>
	public static class EaseExtensions
	{
		/// <summary>
		/// The ease curves; the game only names this type (as Ease), none of its values.
		/// </summary>
		public enum Easing
		{
		}
	}
}
