// Part of the stand-in for the Unity engine: a zero-argument event that the UI controls raise.
namespace UnityEngine.Events
{
	/// <summary>
	/// An event with runtime listeners. Listeners added in the inspector are not kept here: the scenes are not written.
	/// A listener is not copied to an Instantiate clone, as in Unity.
	/// </summary>
	public class UnityEvent
	{
		#region Fields

		private UnityAction m_Calls;

		#endregion

		#region Methods

		/// <summary>Adds a listener.</summary>
		public void AddListener(UnityAction call)
		{
			m_Calls += call;
		}

		/// <summary>Calls every listener, in the order they were added.</summary>
		public void Invoke()
		{
			if (m_Calls != null)
			{
				m_Calls();
			}
		}

		#endregion
	}
}
