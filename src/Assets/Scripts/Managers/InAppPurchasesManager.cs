/*
 * Singleton that exists only after createInstance, so Instance is null before that. Each
 * createInstance call sets Main.s_isIAPInitialized from whether there is an internet connection,
 * and it holds the names of products currently being purchased.
 */
using System.Collections.Generic;

public class InAppPurchasesManager
{
	private static InAppPurchasesManager s_instance;

	public string[] ItemIDs = IAP.packName;
	public List<string> purchasingProducts = new List<string>();

	public static InAppPurchasesManager Instance
	{
		get { return s_instance; }
	}

	public static void createInstance()
	{
		if (s_instance == null)
			s_instance = new InAppPurchasesManager();
		s_instance.InitializeInAppPurchases();
	}

	public void InitializeInAppPurchases()
	{
		Main.s_isIAPInitialized = MSDKTracking.hasInternet();
	}
}
