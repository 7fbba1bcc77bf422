// Part of the stand-in for the Unity engine: a camera (smallest form: its aspect; nothing is rendered).
namespace UnityEngine
{
	/// <summary>A camera.</summary>
	public class Camera : Behaviour
	{
		#region Fields

		private float? m_Aspect;

		#endregion

		#region Properties

		/// <summary>Width over height of the view: the screen's unless set.</summary>
		public float aspect
		{
			get { return m_Aspect ?? (float)Screen.width / Screen.height; }
			set { m_Aspect = value; }
		}

		#endregion
	}
}
