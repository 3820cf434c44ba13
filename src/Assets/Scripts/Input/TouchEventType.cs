/// <summary>
/// Lists five touch event kinds, separating release from releaseOutside.
/// </summary>
public enum TouchEventType
{
	press,
	release,
	releaseOutside,
	rollIn,
	rollOut
}
