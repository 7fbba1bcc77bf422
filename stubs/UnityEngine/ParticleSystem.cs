// Part of the stand-in for the Unity engine: a particle effect (it keeps its settings; no particle is simulated).
namespace UnityEngine
{
	/// <summary>
	/// A particle effect: its emission and shape settings. No particle is simulated, so playing, stopping and emitting
	/// change nothing the game reads.
	/// </summary>
	public class ParticleSystem : Component
	{
		#region Types

		/// <summary>A value of a particle setting: a constant.</summary>
		public struct MinMaxCurve
		{
			/// <summary>The value.</summary>
			public float constant { get; set; }
		}

		/// <summary>A burst of particles emitted at once.</summary>
		public struct Burst
		{
			/// <summary>The most particles the burst emits.</summary>
			public short maxCount { get; set; }
		}

		/// <summary>The emission settings of a particle system (a view of them: changes go to the system).</summary>
		public struct EmissionModule
		{
			private readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system)
			{
				m_System = system;
			}

			/// <summary>Does the system emit?</summary>
			public bool enabled
			{
				get { return m_System.m_EmissionEnabled; }
				set { m_System.m_EmissionEnabled = value; }
			}

			/// <summary>The particles emitted a second.</summary>
			public MinMaxCurve rateOverTime
			{
				get { return m_System.m_RateOverTime; }
				set { m_System.m_RateOverTime = value; }
			}

			/// <summary>The burst at the index.</summary>
			public Burst GetBurst(int index)
			{
				return m_System.m_Bursts[index];
			}
		}

		/// <summary>The shape settings of a particle system (a view of them: changes go to the system).</summary>
		public struct ShapeModule
		{
			private readonly ParticleSystem m_System;

			internal ShapeModule(ParticleSystem system)
			{
				m_System = system;
			}

			/// <summary>The scale of the shape particles start from.</summary>
			public Vector3 scale
			{
				get { return m_System.m_ShapeScale; }
				set { m_System.m_ShapeScale = value; }
			}
		}

		#endregion

		#region Fields

		private bool m_EmissionEnabled = true;
		private MinMaxCurve m_RateOverTime;
		private Vector3 m_ShapeScale = Vector3.one;
		private Burst[] m_Bursts = new Burst[] { new Burst() };

		#endregion

		#region Properties

		/// <summary>The emission settings.</summary>
		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		/// <summary>The shape settings.</summary>
		public ShapeModule shape
		{
			get { return new ShapeModule(this); }
		}

		#endregion

		#region Public API

		/// <summary>Starts playing.</summary>
		public void Play()
		{
		}

		/// <summary>Stops emitting.</summary>
		public void Stop()
		{
		}

		/// <summary>Removes the particles.</summary>
		public void Clear()
		{
		}

		/// <summary>Emits <paramref name="count"/> particles at once.</summary>
		public void Emit(int count)
		{
		}

		#endregion
	}
}
