using UnityEngine;

/// <summary>
/// The logic that steps a LandanoAnimatedSprite through its current clip: one step every 1/FPS second of game time,
/// each moving NumberOfFrameToIncrementBy frames, forward or in reverse. Each frame shown switches the sprite and
/// raises the frame's event when it has one; what happens at the ends of the clip is the wrap mode's, in the
/// subclass.
/// </summary>
public abstract class LandanoSpriteAnimationBehaviour
{
	#region Vars
	/// <summary>
	/// The sprite animated.
	/// </summary>
	protected readonly LandanoAnimatedSprite m_AnimatedSprite;

	/// <summary>
	/// The clip played, taken from the sprite on Play.
	/// </summary>
	protected LandanoSpriteAnimationClip m_Clip;

	/// <summary>
	/// The frame shown.
	/// </summary>
	protected int m_FrameIndex;

	protected bool m_IsPlaying;

	protected bool m_IsInReverse;

	/// <summary>
	/// Seconds since the frame shown was reached.
	/// </summary>
	private float m_TimeInFrame;
	#endregion

	#region Constructors
	protected LandanoSpriteAnimationBehaviour(LandanoAnimatedSprite animatedSprite)
	{
		m_AnimatedSprite = animatedSprite;
	}
	#endregion

	#region Public properties
	/// <summary>
	/// The name of the wrap mode the behaviour plays (eWrapMode.ToString()).
	/// </summary>
	public abstract string BehaviourName { get; }

	public bool IsPlaying
	{
		get { return m_IsPlaying; }
	}

	public bool IsInReverse
	{
		get { return m_IsInReverse; }
	}

	/// <summary>
	/// The place in the clip, in frames; setting it shows the frame there.
	/// </summary>
	public float ClipTime
	{
		get { return m_Clip != null ? m_FrameIndex + m_TimeInFrame * m_Clip.FPS : 0f; }
		set
		{
			if (m_Clip != null && FrameCount > 0)
			{
				int frame = Mathf.Clamp(Mathf.FloorToInt(value), 0, FrameCount - 1);
				m_TimeInFrame = (value - frame) / m_Clip.FPS;
				ShowFrame(frame);
			}
		}
	}
	#endregion

	#region Protected properties
	protected int FrameCount
	{
		get { return m_Clip.ClipFrames.Count; }
	}

	/// <summary>
	/// The frames one step moves by, signed by the direction.
	/// </summary>
	protected int Step
	{
		get
		{
			int increment = Mathf.Max(1, m_Clip.NumberOfFrameToIncrementBy);
			return m_IsInReverse ? -increment : increment;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Plays the sprite's current clip from the frame (counted from the clip's end in reverse).
	/// </summary>
	public virtual void Play(int frame, bool playInReverse)
	{
		m_Clip = m_AnimatedSprite.CurrentClip;
		m_IsInReverse = playInReverse;
		m_TimeInFrame = 0f;
		m_IsPlaying = true;
		int start = playInReverse ? FrameCount - 1 - frame : frame;
		ShowFrame(Mathf.Clamp(start, 0, FrameCount - 1));
	}

	public void Pause()
	{
		m_IsPlaying = false;
	}

	public void Resume()
	{
		m_IsPlaying = m_Clip != null;
	}

	/// <summary>
	/// Stops on the frame shown.
	/// </summary>
	public void Stop()
	{
		m_IsPlaying = false;
		m_TimeInFrame = 0f;
	}

	/// <summary>
	/// Takes the steps due since the last frame.
	/// </summary>
	public void Update()
	{
		if (!m_IsPlaying)
		{
			return;
		}
		m_TimeInFrame += Time.deltaTime;
		float stepDuration = 1f / m_Clip.FPS;
		while (m_IsPlaying && m_TimeInFrame >= stepDuration)
		{
			m_TimeInFrame -= stepDuration;
			Advance();
		}
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Takes one step: shows the next frame, or wraps or ends at the ends of the clip.
	/// </summary>
	protected abstract void Advance();

	/// <summary>
	/// Shows the frame and raises its event when it has one.
	/// </summary>
	protected void ShowFrame(int frameIndex)
	{
		m_FrameIndex = frameIndex;
		LandanoSpriteAnimationFrame frame = m_Clip.ClipFrames[frameIndex];
		m_AnimatedSprite.SwitchCollectionAndSprite(frame.SpriteAtlas, frame.SpriteId);
		if (frame.TriggerEvent)
		{
			m_AnimatedSprite.TriggerFrameEvent(frameIndex);
		}
	}

	/// <summary>
	/// Stops on the frame shown and tells the sprite the clip is over.
	/// </summary>
	protected void Complete()
	{
		m_IsPlaying = false;
		m_AnimatedSprite.OnAnimationCompleted();
	}
	#endregion
}
