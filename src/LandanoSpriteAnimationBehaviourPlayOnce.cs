/// <summary>
/// Plays the clip once: after its last frame (its first, in reverse) has shown for a step, the clip completes on it.
/// </summary>
public class LandanoSpriteAnimationBehaviourPlayOnce : LandanoSpriteAnimationBehaviour
{
	#region Constructors
	public LandanoSpriteAnimationBehaviourPlayOnce(LandanoAnimatedSprite animatedSprite)
		: base(animatedSprite)
	{
	}
	#endregion

	#region Public properties
	public override string BehaviourName
	{
		get { return LandanoSpriteAnimationClip.eWrapMode.ONCE.ToString(); }
	}
	#endregion

	#region Protected Methods
	protected override void Advance()
	{
		int next = m_FrameIndex + Step;
		if (next < 0 || next >= FrameCount)
		{
			Complete();
		}
		else
		{
			ShowFrame(next);
		}
	}
	#endregion
}
