/*
 * Holds player settings, stats, the coin balance, tracking counters and tunable values in static
 * fields, and stores them in PlayerPrefs. load reads the saved keys only if save has ever written
 * the "optionsSaved" marker; otherwise it calls setDefaults, which saves at once. The getters map
 * upgrade levels onto min to max ranges by linear interpolation. The coin balance is private and
 * changes only through AddCoins, SpendCoins and ForceCoinValue.
 */
using UnityEngine;
using System;

public static class Options
{
	private const int OPTIONS_VERSION = 1;
	
	public static bool pref_musicOn;
	public static bool pref_soundsOn = false;

	private static bool s_pref_parentalLock;
	public static bool ParentalLock {
		get { return s_pref_parentalLock; }
		set { s_pref_parentalLock = value; }
	}
	
	public static int stat_starCount;
	public static int stat_fuelLevel;
	public static int stat_rocketLevel;
	public static int stat_powerLevel;

	/// <summary>
	/// Read through s_coins, which has no setter, so every change goes through the coin methods at
	/// the end of the class.
	/// </summary>
	private static int stat_coins;
	public static int s_coins {
		get { return stat_coins; }

	}

	private static bool s_hasRatedApplication;
	public static bool HasRatedApplication {
		get { return s_hasRatedApplication; }
		set { s_hasRatedApplication = value; }
	}

	private static int s_refusedApplicationRatingCount;
	public static int RefusedApplicationRatingCount {
		get { return s_refusedApplicationRatingCount; }
		set { s_refusedApplicationRatingCount = value; }
	}

	public static int stat_totalAirmiles;
	public static int pref_upgradeNotifCounter;

	//Tracking purpose
	public static int tracking_shop_boughtBoostCount;
	public static int tracking_shop_boughtBlackHoleCount;
	
	/// <summary>
	/// Rotation and boost consumption are filled in only while they are zero, so values already set
	/// elsewhere are kept. The extra bat boost range is always overwritten with 0.0 to 0.2.
	/// </summary>
	public static void setAdminDefaults()
	{
		if(a_rotMin == 0) a_rotMin=0.5f;
		if(a_rotMax == 0) a_rotMax=1.1f;
		a_batExtraBoostMax=0.2f;
		a_batExtraBoostMin=0.0f;
        if (a_boostIdleConsumption == 0) a_boostIdleConsumption = 0.0f;
		if(a_boostConsumption == 0) a_boostConsumption=0.2f;
	}
	
	public static float a_rotMin;
	public static float a_rotMax;
	
	public static float a_batExtraBoostMin;
	public static float a_batExtraBoostMax;
	public static float a_boostIdleConsumption;
	public static float a_boostConsumption;
	
	
	public static void save()
	{
		// load checks this marker to decide between reading saved keys and applying defaults.
		PlayerPrefs.SetInt("optionsSaved", 1);
		
		PlayerPrefs.SetInt("optionsVersion", OPTIONS_VERSION);
		// Bools are stored as 1 or 0, and load treats any value above 0 as true.
		PlayerPrefs.SetInt("pref_soundsOn", pref_soundsOn ? 1 : 0);
		PlayerPrefs.SetInt("pref_musicOn", pref_musicOn ? 1 : 0);
		PlayerPrefs.SetInt("pref_parentalLock", s_pref_parentalLock ? 1 : 0);
		PlayerPrefs.SetInt("pref_hasRatedApplication", s_hasRatedApplication ? 1 : 0);
		PlayerPrefs.SetInt("pref_refusedApplicationRatingCount", s_refusedApplicationRatingCount);
		
		PlayerPrefs.SetInt("stat_fuelLevel", stat_fuelLevel);
		PlayerPrefs.SetInt("stat_rocketLevel", stat_rocketLevel);
		PlayerPrefs.SetInt("stat_powerLevel", stat_powerLevel);
		PlayerPrefs.SetInt("stat_starCount", stat_starCount);
		PlayerPrefs.SetInt("selectedSolarSystem", Main.selectedSolarSystem);
		PlayerPrefs.SetInt("stat_coins", stat_coins);
		PlayerPrefs.SetInt("stat_totalAirmiles", stat_totalAirmiles);

		PlayerPrefs.SetInt("tracking_shop_boughtBoostCount", tracking_shop_boughtBoostCount);
		PlayerPrefs.SetInt("tracking_shop_boughtBlackHoleCount", tracking_shop_boughtBlackHoleCount);

		PlayerPrefs.SetInt("SessionId", MSDKTracking.SessionId);
		// TimeSpans are stored as strings and turned back into spans with TimeSpan.Parse in load;
		// the "0" fallback there parses to a zero span.
		PlayerPrefs.SetString("totalTimePlayed", MSDKTracking.totalTimePlayed.ToString());
		PlayerPrefs.SetString("totalLevelsTime", MSDKTracking.totalLevelsTime.ToString());
		PlayerPrefs.SetString("totalShopTime", MSDKTracking.totalShopTime.ToString());
		PlayerPrefs.SetString("totalMenuTime", MSDKTracking.totalMenuTime.ToString());
		
		// Written from Main.selectedMission, but load restores it into MSDKTracking.LastMission.
		PlayerPrefs.SetInt("LastMission", Main.selectedMission);
		PlayerPrefs.SetInt("SoftCurrencyBuyingCount", MSDKTracking.softCurrencyBuyingCount);
		PlayerPrefs.SetInt("numOfAchievements", MSDKTracking.numOfAchievements);
		PlayerPrefs.SetFloat("totalHardMoneySpent", MSDKTracking.totalHardMoneySpent);
		PlayerPrefs.SetInt("numStoreVisit", MSDKTracking.numStoreVisit);
	}
	
	public static void load()
	{
		setAdminDefaults();
		if(PlayerPrefs.GetInt("optionsSaved") == 1)
		{
			// The saved branch reads each key without a fallback except the tracking keys, so a
			// missing int key gives PlayerPrefs' default of 0.
			setAdminDefaults();
			pref_soundsOn = (PlayerPrefs.GetInt("pref_soundsOn") > 0) ? true : false;
			pref_musicOn = (PlayerPrefs.GetInt("pref_musicOn") > 0) ? true : false;
			s_pref_parentalLock = (PlayerPrefs.GetInt("pref_parentalLock") > 0) ? true : false;
			s_hasRatedApplication = (PlayerPrefs.GetInt("pref_hasRatedApplication") > 0) ? true : false;
			s_refusedApplicationRatingCount = PlayerPrefs.GetInt("pref_refusedApplicationRatingCount");
			
			stat_fuelLevel = PlayerPrefs.GetInt("stat_fuelLevel");
			stat_rocketLevel = PlayerPrefs.GetInt("stat_rocketLevel");
			stat_powerLevel = PlayerPrefs.GetInt("stat_powerLevel");
			stat_starCount = PlayerPrefs.GetInt("stat_starCount");
			Main.selectedSolarSystem = PlayerPrefs.GetInt("selectedSolarSystem");
			stat_coins   		= PlayerPrefs.GetInt("stat_coins");		

			stat_totalAirmiles = PlayerPrefs.GetInt("stat_totalAirmiles");
			tracking_shop_boughtBoostCount = PlayerPrefs.GetInt("tracking_shop_boughtBoostCount");
			tracking_shop_boughtBlackHoleCount = PlayerPrefs.GetInt("tracking_shop_boughtBlackHoleCount");

			MSDKTracking.SessionId=PlayerPrefs.GetInt("SessionId",0);
			MSDKTracking.totalTimePlayed = TimeSpan.Parse(PlayerPrefs.GetString("totalTimePlayed","0"));
			MSDKTracking.totalLevelsTime = TimeSpan.Parse(PlayerPrefs.GetString("totalLevelsTime","0"));
			MSDKTracking.totalShopTime = TimeSpan.Parse(PlayerPrefs.GetString("totalShopTime","0"));
			MSDKTracking.totalMenuTime = TimeSpan.Parse(PlayerPrefs.GetString("totalMenuTime","0"));

			MSDKTracking.LastMission = PlayerPrefs.GetInt("LastMission",0);
			MSDKTracking.softCurrencyBuyingCount = PlayerPrefs.GetInt("SoftCurrencyBuyingCount",0);
			MSDKTracking.numOfAchievements = PlayerPrefs.GetInt("numOfAchievements",0);
			MSDKTracking.totalHardMoneySpent = PlayerPrefs.GetFloat("totalHardMoneySpent",0);
			MSDKTracking.numStoreVisit = PlayerPrefs.GetInt("numStoreVisit",0);
		}
		else
		{
			setDefaults();
		}

		// These run after both branches, so the notification counter is always 15 and the fuel
		// level is always 1 after load, whatever was saved.
		PlayerPrefs.SetInt("UpgradeReminderShown", 1);
		pref_upgradeNotifCounter = 15;

		stat_fuelLevel = 1;
	}

	public static void reset ()
	{
		// Removes every key, including the "RaceTime" entries. The static fields keep their values
		// until the next load, which then finds no marker and calls setDefaults.
		PlayerPrefs.DeleteAll();
	}

	public static float getPlayerFuel()
	{
									// 0 à 50
		float fuelLevelPct 		= ToolBox.getPositionBetween(stat_fuelLevel, 0, 50);
		
		float playerFuelDiff = Config.startFuelMinMax.y - Config.startFuelMinMax.x; 
		
		float playerFuel = Config.startFuelMinMax.x + playerFuelDiff * fuelLevelPct;

        // Mission 3 of solar system 0 halves the result, so the example above gives 75.
        if (Main.selectedSolarSystem == 0 && Main.selectedMission == 3)
        {
            playerFuel *= 0.5f;
        }

		return playerFuel;
	}
	
	public static float getPlayerPower()
	{
		// The power level is capped at the selected solar system's MaxBatLevel before it is
		// divided by BatMaxLevel. This factor then blends BatForceMin toward BatForceMax.
		float batLevelPct = Mathf.Min(stat_powerLevel
		                               , GameDataBank.Instance.MissionsConfiguration.SolarSystems[Main.selectedSolarSystem].MaxBatLevel
		                               ) /  GameDataBank.Instance.BatConfiguration.BatMaxLevel;
		float playerPowerDiff = GameDataBank.Instance.BatConfiguration.BatForceMax - GameDataBank.Instance.BatConfiguration.BatForceMin;
		float playerPower = GameDataBank.Instance.BatConfiguration.BatForceMin + playerPowerDiff * batLevelPct;
		return playerPower;
	}
	
	public static float getExtraBatBoost()
	{
									// 0 à 50
		float batLevelPct = ToolBox.getPositionBetween(stat_powerLevel, 0, 50);
		float batExtraBoostDiff = a_batExtraBoostMax - a_batExtraBoostMin;
		float batExtraBoost = a_batExtraBoostMin + batExtraBoostDiff * batLevelPct;
		
		return batExtraBoost;
	}
	
	public static float getPlayerBatSpin()
	{
				                                  // 0 à 50
		float batLevelPct 	= ToolBox.getPositionBetween(stat_powerLevel, 0, 50);
		
		float rotDiff = a_rotMax - a_rotMin; 
		return a_rotMin + rotDiff * batLevelPct;
	}
	
	public static float getPlayerRocketLevel()
	{
		return stat_rocketLevel;
	}
	
	public static int getBestRaceTimeForLevel (int levelNum)
	{
		// A level with no stored time returns PlayerPrefs' default of 0.
		return PlayerPrefs.GetInt("RaceTime" + levelNum);
    }
	
	public static void setBestRaceTimeForLevel (int time, int levelNum)
	{
		// Overwrites the stored time without comparing it, so the caller decides whether the time
		// is a best.
		PlayerPrefs.SetInt("RaceTime" + levelNum, time);
	}
	
	/// <summary>
	/// Resets stats, settings, equipped gear and tracking totals, then saves. The saved marker
	/// makes the next load take the saved branch.
	/// </summary>
	public static void setDefaults()
	{	
		setAdminDefaults();
		
		stat_fuelLevel 		= 1;
		stat_powerLevel 	= 1;
		stat_rocketLevel 	= 1;
		stat_starCount		= 0;
		stat_coins   		= 0;

		pref_soundsOn = true;
		pref_musicOn = true;
		s_pref_parentalLock= false;
		s_hasRatedApplication = false;
		s_refusedApplicationRatingCount = 0;

		RabbidItems.setPlayerSelectedBat(GearId.GEAR_BAT);
		RabbidItems.setPlayerSelectedRocket(GearId.GEAR_ROCKET);
		RabbidItems.setPlayerSelectedHat(GearId.BLING_NO_HAT);

		tracking_shop_boughtBoostCount =0;
		tracking_shop_boughtBlackHoleCount =0;

		MSDKTracking.SessionId=0;
		MSDKTracking.totalTimePlayed = TimeSpan.Zero;
		MSDKTracking.totalLevelsTime = TimeSpan.Zero;
		MSDKTracking.totalShopTime = TimeSpan.Zero;
		MSDKTracking.totalMenuTime = TimeSpan.Zero;
		
		MSDKTracking.LastMission = 0;
		MSDKTracking.softCurrencyBuyingCount = 0;
		MSDKTracking.numOfAchievements = 0;
		MSDKTracking.totalHardMoneySpent = 0;
		MSDKTracking.numStoreVisit = 0;
		
		save();
		
		FDebug.Log("Resetting Player Preferences");		
	}



	/// <summary>
	/// Adds without a limit or a sign check. By default the amount also counts toward the
	/// collected-coins tracking field; bought coins must set the third flag, and the second flag
	/// can be turned off.
	/// </summary>
	public static void AddCoins(int p_coinToAdd, bool p_countAsCollected = true, bool p_countAsBought = false) {
		stat_coins += p_coinToAdd;

		if (p_countAsCollected) {
			AchievementManager.Instance.IncrementTrackingField(AchievementManager.TrackingField.CollectedCoins, p_coinToAdd, false);
		}


		if (p_countAsBought) {
			AchievementManager.Instance.IncrementTrackingField(AchievementManager.TrackingField.BoughtCoinCount, p_coinToAdd, false);
		}
	}

	public static void SpendCoins(int p_coinToRemove) {
		// The balance is clamped at zero, so spending 50 from 30 leaves 0.
		stat_coins -= p_coinToRemove;
        if (stat_coins < 0)
        {
            stat_coins = 0;
        }
	}

	public static void ForceCoinValue(int p_coinCount) {
		// Sets the balance directly, with no clamp and no achievement tracking.
		stat_coins = p_coinCount;
	}
}
