using System;

namespace Landano.Advertisements
{
	/// <summary>
	/// Helpers of the ads code.
	/// </summary>
	public static class AdExtensions
	{
		#region Public Methods
		/// <summary>
		/// Calls the action, unless it is null.
		/// </summary>
		public static void SafeInvoke(this Action action)
		{
			if(action != null)
			{
				action();
			}
		}

		/// <summary>
		/// The type of ad of an entry, from its Type text (case ignored); None for a text that names no type.
		/// </summary>
		public static AdConfig.AdType AdType(this AdConfig.AdEntry entry)
		{
			AdConfig.AdType type;
			if(!Enum.TryParse(entry.Type, true, out type))
			{
				type = AdConfig.AdType.None;
			}
			return type;
		}
		#endregion
	}
}
