/*
 * Gathers fixed game settings in one static class. It holds tuning numbers for music volume,
 * menus, fuel, upgrades, freezing and burning, plus web addresses, upgrade step and price tables,
 * and helpers that build leaderboard names. The const members cannot change at run time, while the
 * static fields can be reassigned by any code.
 */
using UnityEngine;

public static class Config
{
	public const string VERSION_NUMBER = "1.0.0";
	public const bool doNetworkCheck = true;
	public const float menuAnimSpeed = 0.25f;
	public const float musicMaxVol = 1f;
	public const float musicMinVol = 0.15f;
	public const float menuMusicVol = 0.4f;
	public const float summaryZoomSpeed = 0.08f;
	public const float expGainMultiplier = 1f;
	public const float gasFromFloatingTanks = 6f;
	public const float gasFromCheckpoints = 8f;
	public const int maxFuelLevel = 50;
	public const int maxPowerLevel = 50;
	public const int forceUpgradeCoinLimit = 20;
	public const bool resetAchievementsOnStart = false;
	public const bool resetMissionsOnStart = false;
	public const bool resetPlayerPrefs = false;
	/// <summary>
	/// These are web addresses for ads, news feeds, store and rating pages, help and social pages,
	/// with _iPhone and _iPad variants where there are two.
	/// </summary>
	public const string advertsUrl = "http://ads.gamestudio.example/PauseAds/";
	public const string urgentNewsUrl_iPhone = "http://crosspromotion.gamestudio.example/news_1000heroz.json";
	public const string urgentNewsUrl_iPad = "http://crosspromotion.gamestudio.example/news_1000heroz_ipad.json";
	public const string webviewNewsUrl_iPhone = "http://crosspromotion.gamestudio.example/moregames/moregames_1000heroz.html";
	public const string webviewNewsUrl_iPad = "http://crosspromotion.gamestudio.example/moregames/moregames_1000herozhd.html";
	public const string appStoreURL_iPhone = "http://itunes.apple.com/us/app/thousandheroz/idAPP_ID_IPHONE?mt=8&ls=1";
	public const string rateURL_iPhone = "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=APP_ID_IPHONE&type=Purple+Software&mt=8";
	public const string appStoreURL_iPad = "http://itunes.apple.com/us/app/1000-heroz-hd/idAPP_ID_IPAD?mt=8&ls=1";
	public const string rateURL_iPad = "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=APP_ID_IPAD&type=Purple+Software&mt=8";
	public const string communityURL = "http://1000heroz.example/help/";
	public const string facebookUrl = "http://www.facebook.com/StudioGamer";
	public const string twitterUrl = "http://twitter.com/#!/StudioGamer";
	public const string FE_GAMECENTER = "Gamecenter";
	public const string FP_PARAM_LOGGED_IN = "Logged in";
	public static Vector3 summaryZoomPos = new Vector3(-2000f, 0f, -5000f);
	public static Vector3 ingameShopZoomPos = new Vector3(0f, 2000f, 300f);
	/// <summary>
	/// There are four ten-entry tables. The step arrays run from 1 to 46 in steps of 5, and the
	/// price arrays rise from 50 to 275 for the bat and from 30 to 230 for the rocket.
	/// </summary>
	public static int[] batItemSteps = new int[]{1,6,11,16,21,26,31,36,41,46};
	public static int[] rocketItemSteps = new int[]{1,6,11,16,21,26,31,36,41,46};
	public static int[] batUpgradePrize = new int[]{50,75,100,125,150,175,200,225,250,275};
	public static int[] rocketUpgradePrize = new int[]{30,50,75,95,120,140,165,185,210,230};
	public static int swipeHelperDisplayTime = 20;
	public static float freezeSpeed = 0.6f;
	public static int freezeDistance = 700;
	public static float burnSpeed = 2f;
	public static float atmoMeltSpeed = 1f;
	public static float maxGravityModifier = 1.2f;
	public static float maxBoostModifier = 0.5f;
	public static Vector2 startFuelMinMax = new Vector2(22f, 35f);
	/// <summary>
	/// Static fields initialize in textual order, so this reads startFuelMinMax.y = 35 and gives
	/// 41. Declared above startFuelMinMax, it would read the default zero vector and give 6.
	/// </summary>
	public static float fuelTankSize = Config.startFuelMinMax.y + 6f;
	/// <summary>
	/// Holds eight product ids in one comma-separated string with no spaces.
	/// </summary>
	public static string inAppPurchaseIds = "all_5,all_10,arm_1,arm_5,fuel_1,fuel_5,rocket_1,rocket_5";
	/// <summary>
	/// Starts false and can be written by any code; nothing in this class sets it.
	/// </summary>
	public static bool mobileSDKInitialized = false;

	public static string getLeaderboardNameForLevelBoard(int level)
	{
		// Builds the name by concatenation, so level 3 gives "LEVEL_3". There is no range check,
		// so 0 or a negative level also produces a name.
		return "LEVEL_" + level;
	}

	public static string getLeaderboardNameForTotalBoard()
	{
		return "TOTAL_AIRMILES";
	}
}
