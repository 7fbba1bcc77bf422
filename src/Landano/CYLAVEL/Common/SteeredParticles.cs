using UnityEngine;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// Steers the particles of its particle system to a target: each frame every particle flies straight at the
	/// target at the set speed, and is absorbed when it gets there. Once every particle emitted has been absorbed,
	/// the steering reports the last one and stops.
	/// </summary>
	public class SteeredParticles : MonoBehaviour
	{
		#region Delegates
		/// <summary>
		/// A report of the steering: a particle absorbed, or the last one.
		/// </summary>
		public delegate void SteeredParticlesEvent(SteeredParticles sender, params object[] parameters);
		#endregion

		#region Vars
		[SerializeField]
		private ParticleSystem m_ParticleSystem;

		/// <summary>
		/// The speed of a steered particle, in world units a second.
		/// </summary>
		[SerializeField]
		private float m_Speed = 1000f;

		private Vector3 m_Target;
		private bool m_KillOnArrival;
		private SteeredParticlesEvent m_OnParticleAbsorbed;
		private SteeredParticlesEvent m_OnLastParticleAbsorbed;
		private bool m_IsSteering;
		private ParticleSystem.Particle[] m_Particles = new ParticleSystem.Particle[0];
		#endregion

		#region Public properties
		/// <summary>
		/// The particle system whose particles are steered.
		/// </summary>
		public ParticleSystem ParticleSystem
		{
			get { return m_ParticleSystem; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Starts steering the particles, those alive and those emitted from now on, to the target.
		/// </summary>
		/// <param name="target">Where the particles go, in world space</param>
		/// <param name="killOnArrival">Whether a particle is removed when it gets there, rather than held there</param>
		/// <param name="onParticleAbsorbed">Called for each particle that gets there, or null</param>
		/// <param name="onLastParticleAbsorbed">Called once when no particle is left on its way, or null</param>
		public void Initialize(Vector3 target, bool killOnArrival, SteeredParticlesEvent onParticleAbsorbed, SteeredParticlesEvent onLastParticleAbsorbed)
		{
			m_Target = target;
			m_KillOnArrival = killOnArrival;
			m_OnParticleAbsorbed = onParticleAbsorbed;
			m_OnLastParticleAbsorbed = onLastParticleAbsorbed;
			m_IsSteering = true;
		}
		#endregion

		#region Private Methods
		private void LateUpdate()
		{
			if (!m_IsSteering || m_ParticleSystem.particleCount == 0)
			{
				return;
			}

			if (m_Particles.Length < m_ParticleSystem.particleCount)
			{
				m_Particles = new ParticleSystem.Particle[m_ParticleSystem.particleCount];
			}
			int count = m_ParticleSystem.GetParticles(m_Particles);
			int kept = 0;
			int onTheirWay = 0;
			float step = m_Speed * Time.deltaTime;
			for (int i = 0; i < count; i++)
			{
				ParticleSystem.Particle particle = m_Particles[i];
				bool wasThere = particle.position == m_Target;
				float distance = Vector3.Distance(particle.position, m_Target);
				particle.position = distance <= step ? m_Target : particle.position + (m_Target - particle.position) * (step / distance);
				bool isThere = particle.position == m_Target;
				if (isThere && !wasThere && m_OnParticleAbsorbed != null)
				{
					m_OnParticleAbsorbed(this);
				}
				if (!isThere)
				{
					onTheirWay++;
				}
				if (!isThere || !m_KillOnArrival)
				{
					m_Particles[kept++] = particle;
				}
			}
			m_ParticleSystem.SetParticles(m_Particles, kept);

			if (onTheirWay == 0)
			{
				m_IsSteering = false;
				SteeredParticlesEvent onLast = m_OnLastParticleAbsorbed;
				m_OnLastParticleAbsorbed = null;
				m_OnParticleAbsorbed = null;
				if (onLast != null)
				{
					onLast(this);
				}
			}
		}
		#endregion
	}
}
