// Part of the stand-in for the Unity engine: a particle effect (it keeps its settings and its particles; none moves by itself).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A particle effect: its emission and shape settings, and the particles emitted. No particle moves or dies by
	/// itself: a particle emitted stays where it was emitted (the system's position) until the game moves or drops it
	/// through <see cref="SetParticles"/>, or clears the system.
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

		/// <summary>A particle.</summary>
		public struct Particle
		{
			/// <summary>Where the particle is.</summary>
			public Vector3 position { get; set; }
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
		private readonly List<Particle> m_Particles = new List<Particle>();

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

		/// <summary>The number of particles alive.</summary>
		public int particleCount
		{
			get { return m_Particles.Count; }
		}

		#endregion

		#region Public API

		/// <summary>Starts playing.</summary>
		public void Play()
		{
		}

		/// <summary>Holds the particles where they are.</summary>
		public void Pause()
		{
		}

		/// <summary>Stops emitting.</summary>
		public void Stop()
		{
		}

		/// <summary>Removes the particles.</summary>
		public void Clear()
		{
			m_Particles.Clear();
		}

		/// <summary>Emits <paramref name="count"/> particles at once, at the system's position.</summary>
		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				m_Particles.Add(new Particle { position = transform.position });
			}
		}

		/// <summary>Copies the particles alive into the array, as many as fit; returns how many it copied.</summary>
		public int GetParticles(Particle[] particles)
		{
			int count = Mathf.Min(particles.Length, m_Particles.Count);
			m_Particles.CopyTo(0, particles, 0, count);
			return count;
		}

		/// <summary>The first <paramref name="size"/> particles of the array become the particles alive.</summary>
		public void SetParticles(Particle[] particles, int size)
		{
			m_Particles.Clear();
			for (int i = 0; i < size; i++)
			{
				m_Particles.Add(particles[i]);
			}
		}

		#endregion
	}
}
