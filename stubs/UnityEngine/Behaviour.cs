// Part of the stand-in for the Unity engine: a component that can be enabled or disabled.
namespace UnityEngine
{
	/// <summary>Behaviours are components that can be enabled or disabled.</summary>
	public class Behaviour : Component
	{
		#region Fields

		private bool m_Enabled = true;

		#endregion

		#region Properties

		/// <summary>Enabled behaviours are updated; changing it runs OnEnable/OnDisable.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if (gameObject != null && !IsDestroyed)
				{
					EngineLoop.RefreshComponent(this);
				}
			}
		}

		/// <summary>The enabled flag drives the lifecycle.</summary>
		internal override bool LifecycleEnabled
		{
			get { return m_Enabled; }
		}

		#endregion

		#region Internal

		/// <summary>Sets the enabled flag without lifecycle (used by cloning).</summary>
		internal void SetEnabledSilently(bool value)
		{
			m_Enabled = value;
		}

		#endregion
	}
}
