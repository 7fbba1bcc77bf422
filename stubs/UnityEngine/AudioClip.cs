// Part of the stand-in for the Unity engine: a sound (its length; the game's sounds are not written, so clips are blank).
namespace UnityEngine
{
	/// <summary>
	/// A sound: the stand-in keeps its name and length only.
	/// </summary>
	public sealed class AudioClip : Object
	{
		#region Fields

		private float m_Length;

		#endregion

		#region Properties

		/// <summary>The length of the sound, in seconds.</summary>
		public float length
		{
			get { return m_Length; }
		}

		#endregion

		#region Public API

		/// <summary>Makes a (silent) clip of <paramref name="lengthSamples"/> samples at <paramref name="frequency"/> Hz.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}

		#endregion
	}
}
