// Part of the stand-in for the Unity engine: how an Animation component plays one of its clips.
namespace UnityEngine
{
	/// <summary>
	/// One clip of an Animation component: its name there, and its speed, wrap mode and time.
	/// </summary>
	public sealed class AnimationState
	{
		#region Construction

		/// <summary>The state of the clip under the name.</summary>
		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		#endregion

		#region Properties

		/// <summary>The clip played.</summary>
		public AnimationClip clip { get; private set; }

		/// <summary>The clip's name in its Animation component.</summary>
		public string name { get; private set; }

		/// <summary>The playback speed (1 normal, 0 frozen).</summary>
		public float speed { get; set; } = 1f;

		/// <summary>What happens at the end of the clip.</summary>
		public WrapMode wrapMode { get; set; }

		/// <summary>The time in the clip, in seconds.</summary>
		public float time { get; set; }

		/// <summary>The clip's length.</summary>
		public float length
		{
			get { return clip.length; }
		}

		#endregion
	}
}
