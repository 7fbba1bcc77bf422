// Part of the stand-in for the Unity engine: the handheld device's own interface (its activity indicator).
namespace UnityEngine
{
	/// <summary>The device's own interface. The activity indicator is drawn by the device: nothing shows here.</summary>
	public class Handheld
	{
		#region Methods

		/// <summary>Sets the look of the activity indicator: nothing to draw here.</summary>
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
		{
		}

		/// <summary>Shows the activity indicator, in the style set: nothing to draw here.</summary>
		public static void StartActivityIndicator()
		{
		}

		#endregion
	}
}
