// Stand-in for the cross-promotion (ads) plugin: an ad service, so it never has news to show.
public static class CrossPromotionAndroid
{
	public static bool canShowUrgentNews()
	{
		return false;
	}

	public static void showUrgentNews()
	{
	}
}
