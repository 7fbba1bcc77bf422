// Part of the stand-in for the Unity engine: a one-argument event that the UI controls raise.
namespace UnityEngine.Events
{
	/// <summary>
	/// An event with runtime listeners that get one argument. Listeners added in the inspector are not kept here: the
	/// scenes are not written. A listener is not copied to an Instantiate clone, as in Unity.
	/// </summary>
	public class UnityEvent<T0>
	{
		#region Fields

		private UnityAction<T0> m_Calls;

		#endregion

		#region Methods

		/// <summary>Adds a listener.</summary>
		public void AddListener(UnityAction<T0> call)
		{
			m_Calls += call;
		}

		/// <summary>Calls every listener with the argument, in the order they were added.</summary>
		public void Invoke(T0 arg0)
		{
			if (m_Calls != null)
			{
				m_Calls(arg0);
			}
		}

		#endregion
	}
}
