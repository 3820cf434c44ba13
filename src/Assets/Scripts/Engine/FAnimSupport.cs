/// <summary>
/// Holds one mutable static setting, ANIM_LOGIC_TICKS, which starts at 1.
/// </summary>
public static class FAnimSupport
{
	public static int ANIM_LOGIC_TICKS = 1;
}
