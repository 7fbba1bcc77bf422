// Part of the stand-in for the Unity engine: screen size and orientation (plain state).
namespace UnityEngine
{
	/// <summary>Screen information; plain state a host may change (default: 1920x1080).</summary>
	public class Screen
	{
		#region Properties

		/// <summary>Screen width in pixels.</summary>
		public static int width { get; internal set; } = 1920;

		/// <summary>Screen height in pixels.</summary>
		public static int height { get; internal set; } = 1080;

		#endregion

		#region Internal

		/// <summary>Back to the defaults.</summary>
		internal static void Reset()
		{
			width = 1920;
			height = 1080;
		}

		#endregion
	}
}
