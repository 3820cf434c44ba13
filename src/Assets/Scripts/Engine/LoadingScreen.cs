/// <summary>
/// Global loading-screen flag and progress value; DrawLoadingScreen has an empty body.
/// </summary>
public static class LoadingScreen
{
	public static bool is_ScreenOn = false;
	public static float Curr_Progress = 0.0f;

	public static void DrawLoadingScreen()
	{
	}
}
