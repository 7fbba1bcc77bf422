/// <summary>
/// Plays the clip to its end and back: at each end it turns round without showing the end frame twice. Looping
/// forever, it keeps going; otherwise it completes once back where it started.
/// </summary>
public class LandanoSpriteAnimationBehaviourPingPong : LandanoSpriteAnimationBehaviour
{
	#region Vars
	private readonly bool m_LoopForever;

	/// <summary>
	/// True once the clip turned round at its far end.
	/// </summary>
	private bool m_HasTurned;
	#endregion

	#region Constructors
	public LandanoSpriteAnimationBehaviourPingPong(LandanoAnimatedSprite animatedSprite, bool loopForever)
		: base(animatedSprite)
	{
		m_LoopForever = loopForever;
	}
	#endregion

	#region Public properties
	public override string BehaviourName
	{
		get
		{
			return m_LoopForever ? LandanoSpriteAnimationClip.eWrapMode.PING_PONG.ToString() : LandanoSpriteAnimationClip.eWrapMode.PING_PONG_ONCE.ToString();
		}
	}
	#endregion

	#region Public Methods
	public override void Play(int frame, bool playInReverse)
	{
		m_HasTurned = false;
		base.Play(frame, playInReverse);
	}
	#endregion

	#region Protected Methods
	protected override void Advance()
	{
		int next = m_FrameIndex + Step;
		if (next < 0 || next >= FrameCount)
		{
			if (m_HasTurned && !m_LoopForever)
			{
				Complete();
				return;
			}
			m_HasTurned = !m_HasTurned;
			m_IsInReverse = !m_IsInReverse;
			next = UnityEngine.Mathf.Clamp(m_FrameIndex + Step, 0, FrameCount - 1);
		}
		ShowFrame(next);
	}
	#endregion
}
