using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.LandanoAnimations
{
	/// <summary>
	/// Plays the named clips of its object's Animation with per-play options (wrap mode, speed, queueing behind the
	/// clip playing, a callback at the end), and tells its observers when a clip ends: a clip that plays once ends at
	/// its end, as does a ClampForever clip (which then holds its last values); looping clips do not end. At a clip's
	/// end the next queued clip plays.
	/// </summary>
	public class LandanoAnimator : Subject
	{
		#region Constants
		/// <summary>
		/// The key of the notification sent when a clip ends.
		/// </summary>
		public const string ON_ANIMATION_ENDED = "ON_ANIMATION_ENDED";
		#endregion

		#region Enums
		/// <summary>
		/// The options of a play: WRAP_MODE (a WrapMode), SPEED (a float), QUEUE (a bool: play after the clip playing),
		/// CLEAR_QUEUE (a bool: drop the clips queued), CLIP_ENDED_CALLBACK (an Action&lt;string&gt;, given the clip's name).
		/// </summary>
		public enum eAnimationParameters
		{
			WRAP_MODE,
			SPEED,
			QUEUE,
			CLEAR_QUEUE,
			CLIP_ENDED_CALLBACK
		}

		/// <summary>
		/// The places in a notification's args: the animator comes first, then the clip's name.
		/// </summary>
		public enum eNotificationArgs
		{
			ANIM_NAME = 1
		}
		#endregion

		#region Nested Types
		/// <summary>
		/// A clip to play and its options, read when it was asked for.
		/// </summary>
		private class PlayRequest
		{
			public string ClipName;
			public WrapMode? WrapMode;
			public float? Speed;
			public Action<string> OnEnded;
		}
		#endregion

		#region Vars
		[SerializeField]
		private Animation m_Animation;

		[SerializeField]
		private string m_DefaultAnimation = string.Empty;

		private float m_Speed = 1f;
		private bool m_IsPaused;

		/// <summary>
		/// The clip playing, null when none.
		/// </summary>
		private PlayRequest m_Current;

		/// <summary>
		/// True once the clip playing reached its end.
		/// </summary>
		private bool m_HasEnded;

		private readonly Queue<PlayRequest> m_Queue = new Queue<PlayRequest>();
		#endregion

		#region Public properties
		/// <summary>
		/// The speed the clips play at (0 freezes them): set here, or by a play's SPEED option when its clip starts, and
		/// kept for the plays after that give none.
		/// </summary>
		public float Speed
		{
			get { return m_Speed; }
			set
			{
				m_Speed = value;
				ApplySpeed();
			}
		}

		/// <summary>
		/// The wrap mode of the clip playing: a looping clip set to play once ends at the end of its loop.
		/// </summary>
		public WrapMode CurrentWrapMode
		{
			set
			{
				if (m_Current != null)
				{
					m_Animation[m_Current.ClipName].wrapMode = value;
				}
			}
		}
		#endregion

		#region Public Methods
		public void Play(string clipName)
		{
			Play(clipName, null);
		}

		/// <summary>
		/// Plays the clip now, or after the clip playing when queued.
		/// </summary>
		public void Play(string clipName, Hashtable parameters)
		{
			PlayRequest request = new PlayRequest { ClipName = clipName };
			bool queue = false;
			if (parameters != null)
			{
				if (parameters.ContainsKey(eAnimationParameters.WRAP_MODE))
				{
					request.WrapMode = (WrapMode)parameters[eAnimationParameters.WRAP_MODE];
				}
				if (parameters.ContainsKey(eAnimationParameters.SPEED))
				{
					request.Speed = Convert.ToSingle(parameters[eAnimationParameters.SPEED]);
				}
				request.OnEnded = parameters[eAnimationParameters.CLIP_ENDED_CALLBACK] as Action<string>;
				queue = parameters[eAnimationParameters.QUEUE] as bool? ?? false;
				if (parameters[eAnimationParameters.CLEAR_QUEUE] as bool? ?? false)
				{
					m_Queue.Clear();
				}
			}
			if (queue && IsPlaying())
			{
				m_Queue.Enqueue(request);
			}
			else
			{
				StartClip(request);
			}
		}

		/// <summary>
		/// Plays the clip, adding it to the Animation under its name when it lacks it.
		/// </summary>
		public void PlayAnimationClip(AnimationClip clip, Hashtable parameters)
		{
			if (m_Animation.GetClip(clip.name) == null)
			{
				m_Animation.AddClip(clip, clip.name);
			}
			Play(clip.name, parameters);
		}

		public void PlayDefaultAnimation()
		{
			Play(m_DefaultAnimation);
		}

		/// <summary>
		/// Stops the clip playing and drops the queued ones.
		/// </summary>
		public void Stop()
		{
			m_Queue.Clear();
			m_Current = null;
			m_Animation.Stop();
		}

		public bool IsPlaying()
		{
			return m_Current != null;
		}

		public bool IsPlaying(string clipName)
		{
			return m_Current != null && m_Current.ClipName == clipName;
		}

		public AnimationClip GetAnimationClip(string clipName)
		{
			return m_Animation.GetClip(clipName);
		}

		/// <summary>
		/// The clip's length in seconds, 0 for a clip the animator lacks.
		/// </summary>
		public float GetAnimationClipLength(string clipName)
		{
			AnimationClip clip = GetAnimationClip(clipName);
			return clip != null ? clip.length : 0f;
		}

		public void PauseAnimation()
		{
			m_IsPaused = true;
			ApplySpeed();
		}

		public void ResumeAnimation()
		{
			m_IsPaused = false;
			ApplySpeed();
		}
		#endregion

		#region Private Methods
		private void Awake()
		{
			if (m_Animation == null)
			{
				m_Animation = GetComponent<Animation>();
			}
		}

		/// <summary>
		/// Reports the end of the clip playing, then plays the next queued one.
		/// </summary>
		private void Update()
		{
			if (m_Current == null || m_HasEnded)
			{
				return;
			}
			AnimationState state = m_Animation[m_Current.ClipName];
			bool stopped = !m_Animation.IsPlaying(m_Current.ClipName);
			if (!stopped && !(state.wrapMode == WrapMode.ClampForever && state.time >= state.length))
			{
				return;
			}
			PlayRequest ended = m_Current;
			m_HasEnded = true;
			if (m_Queue.Count > 0)
			{
				StartClip(m_Queue.Dequeue());
			}
			else if (stopped)
			{
				m_Current = null;
			}
			NotifyObservers(new sNotification { Key = ON_ANIMATION_ENDED, args = new object[] { this, ended.ClipName } });
			if (ended.OnEnded != null)
			{
				ended.OnEnded(ended.ClipName);
			}
		}

		private void StartClip(PlayRequest request)
		{
			AnimationState state = m_Animation[request.ClipName];
			if (state == null)
			{
				UnityEngine.Debug.LogWarningFormat(this, "{0} has no animation {1}.", name, request.ClipName);
				m_Current = null;
				return;
			}
			if (request.WrapMode.HasValue)
			{
				state.wrapMode = request.WrapMode.Value;
			}
			m_Current = request;
			m_HasEnded = false;
			if (request.Speed.HasValue)
			{
				m_Speed = request.Speed.Value;
			}
			m_Animation.Play(request.ClipName);
			ApplySpeed();
		}

		private void ApplySpeed()
		{
			AnimationState state = m_Current != null ? m_Animation[m_Current.ClipName] : null;
			if (state != null)
			{
				state.speed = m_IsPaused ? 0f : m_Speed;
			}
		}
		#endregion
	}
}
