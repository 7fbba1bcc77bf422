// Part of the stand-in for the Unity engine: screen size and orientation (plain state).
namespace UnityEngine
{
	/// <summary>Screen information; plain state a host may change (defaults: 1920x1080 landscape, 326 dpi).</summary>
	public class Screen
	{
		#region Properties

		/// <summary>Screen width in pixels.</summary>
		public static int width { get; internal set; } = 1920;

		/// <summary>Screen height in pixels.</summary>
		public static int height { get; internal set; } = 1080;

		/// <summary>Screen density in dots per inch.</summary>
		public static float dpi { get; internal set; } = 326f;

		/// <summary>The screen orientation.</summary>
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		/// <summary>Idle timeout setting (stored only).</summary>
		public static int sleepTimeout { get; set; } = -2;

		#endregion

		#region Internal

		/// <summary>Back to the defaults.</summary>
		internal static void Reset()
		{
			width = 1920;
			height = 1080;
			dpi = 326f;
			orientation = ScreenOrientation.LandscapeLeft;
			sleepTimeout = -2;
		}

		#endregion
	}
}
