/// <summary>
/// A touchable that only takes and swallows the touches that begin on it, so that the touchables under it get none while
/// it is active. Its priority is set above the touchables it covers.
/// </summary>
public class TouchBlocker : BaseTouchable
{
}
