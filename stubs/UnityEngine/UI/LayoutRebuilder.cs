// Part of the stand-in for the Unity engine (UI module): the layout of UI elements.
namespace UnityEngine.UI
{
	/// <summary>Lays out UI elements. Nothing is laid out or drawn in the stand-in, so a rebuild changes nothing.</summary>
	public static class LayoutRebuilder
	{
		#region Methods

		/// <summary>Lays out the element and its children at once: nothing to do here.</summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}

		#endregion
	}
}
