/// <summary>
/// Single global seconds value that GameChrono reads to display elapsed time.
/// </summary>
public static class Timer
{
	public static float TimerValue;
}
