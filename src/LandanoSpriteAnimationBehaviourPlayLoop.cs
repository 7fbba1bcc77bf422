/// <summary>
/// Plays the clip round and round: past its last frame (its first, in reverse) it goes on from LoopIndexStart (the
/// last frame), so the frames before LoopIndexStart play only the first time.
/// </summary>
public class LandanoSpriteAnimationBehaviourPlayLoop : LandanoSpriteAnimationBehaviour
{
	#region Constructors
	public LandanoSpriteAnimationBehaviourPlayLoop(LandanoAnimatedSprite animatedSprite)
		: base(animatedSprite)
	{
	}
	#endregion

	#region Public properties
	public override string BehaviourName
	{
		get { return LandanoSpriteAnimationClip.eWrapMode.LOOP.ToString(); }
	}
	#endregion

	#region Protected Methods
	protected override void Advance()
	{
		int loopStart = UnityEngine.Mathf.Clamp(m_Clip.LoopIndexStart, 0, FrameCount - 1);
		int loopLength = FrameCount - loopStart;
		int next = m_FrameIndex + Step;
		if (next >= FrameCount)
		{
			next = loopStart + (next - FrameCount) % loopLength;
		}
		else if (next < loopStart && m_IsInReverse)
		{
			next = FrameCount - 1 - (loopStart - 1 - next) % loopLength;
		}
		ShowFrame(next);
	}
	#endregion
}
