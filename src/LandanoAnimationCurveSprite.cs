/// <summary>
/// A sprite whose look an animation drives; the main menu's background leaves such sprites out of its texture
/// streaming.
/// </summary>
public class LandanoAnimationCurveSprite : LandanoSprite
{
}
