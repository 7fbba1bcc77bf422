// Part of the stand-in for the Unity engine (UI module): a UI text.
namespace UnityEngine.UI
{
	/// <summary>
	/// A UI element that shows a string. Nothing is drawn; the element keeps the string it shows.
	/// </summary>
	public class Text : Graphic
	{
		#region Fields

		[SerializeField]
		private string m_Text = string.Empty;

		#endregion

		#region Properties

		/// <summary>The string shown.</summary>
		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		#endregion
	}
}
