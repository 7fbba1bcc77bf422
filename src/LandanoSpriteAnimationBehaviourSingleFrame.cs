/// <summary>
/// Shows the one frame it is played from and holds it: the clip does not play on.
/// </summary>
public class LandanoSpriteAnimationBehaviourSingleFrame : LandanoSpriteAnimationBehaviour
{
	#region Constructors
	public LandanoSpriteAnimationBehaviourSingleFrame(LandanoAnimatedSprite animatedSprite)
		: base(animatedSprite)
	{
	}
	#endregion

	#region Public properties
	public override string BehaviourName
	{
		get { return LandanoSpriteAnimationClip.eWrapMode.SINGLE.ToString(); }
	}
	#endregion

	#region Public Methods
	public override void Play(int frame, bool playInReverse)
	{
		base.Play(frame, playInReverse);
		m_IsPlaying = false;
	}
	#endregion

	#region Protected Methods
	protected override void Advance()
	{
	}
	#endregion
}
