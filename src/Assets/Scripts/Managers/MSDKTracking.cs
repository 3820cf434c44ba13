using System;
using System.Collections.Generic;
using UnityEngine;

//Defining events
//1 - Session start
//2 - Session Stop
//3 - Authentification
//4 - Level Stop
//7 - IAP
//9 - Secondary_store_purchase
//10 - Secondary_Shop_Exit
//14 - Virality
//15 - Errors
//22 - Try Stop
//24 - Achievements
//25 - Rabbit Mgmt
//28 - PAD

public static class MSDKTracking
{
	/* START - Events names */

	public const string FE_START_SESSION = "1_START_SESSION";		//Session start
	/// <summary>
	/// Each event name starts with the number from the list at the top of the file, and this string
	/// is what Analytics receives.
	/// </summary>
	public const string FE_SHOP_EXIT = "10_SECONDARY_SHOP_EXIT";		//Secondary_Shop_Exit
	public const string FE_LEVEL_STOP = "4_LEVEL_STOP";						//Level Stop
	public const string FE_TRY_STOP = "22_TRY_STOP";								//Try Stop
	public const string FE_STOP_SESSION = "2_STOP_SESSION";					//Session Stop
	public const string FE_RABBIT_MGMT = "25_RABBIT_MGMT";					//Rabbit Mgmt
	/// <summary>
	/// The only event name without a numeric prefix.
	/// </summary>
	public const string FE_RABBIT_POS = "RABBIT_POS";								//Rabbit positions
	public const string FE_SECONDARY_STORE_PURCHASE = "9_SECONDARY_STORE_PURCHASE";
	public const string FE_AUTHENTIFICATION = "3_AUTHENTIFICATION";	//Authentification
	public const string FE_IAP = "7_IAP";													//In App Purchase
	public const string FE_VIRALITY = "14_VIRALITY";							//Sharing events
	public const string FE_ERRORS = "15_ERRORS";									//Events during launching
	public const string FE_ACHIEVEMENTS = "24_ACHIEVEMENTS";			//Events for major unlocks in the game
	public const string FE_PAD = "28_PAD";													//Events for controller mapping

	/* END - Events names */

	/* START - PARAM VALUES */

	public const string Unknown_Text = "UNKNOWN VALUE";										// To place by default when there is no value to set and no message to convey (except potential x unixpected error)

	/* END - PARAM VALUES */

	/* START - Other */

	public static string USER_ID = string.Empty;

	public static string nextPage = "Start Game";			//Defines the page the player is redirected to
	public static string previousPage = null;					//Track the previous menu the player was in.
	public static int battingLVLEntering = 0;					//Value of beating power level upon entering Garage
	public static int battingLVLLeaving = 0;					//Value of beating power level upon leaving Garage
	public static int propelerLVLEntering = 0;					//Value of rocket power level upon entering Garage
	public static int propelerLVLLeaving = 0;					//Value of rocket power level upon leaving Garage
	public static string ItemID;															//Represents items bought from secondary Store
	public static string whereSpent;
	public static int softCurrencyValue;									//Represents number of coin used for a transaction
	public static int softCurrencyBuyingCount;						//Represents the total number of coins spent by the player in game
	public static int totalCoinsSpentInShop = 0;
	public static int numItemBought = 0;									//Stores the number of items bough int he shop
	public static int numStoreVisit = 0;									//Numbers of visits to the shop
	/// <summary>
	/// Zero prints as "00:00:00" through getPrecisedTime; resetLevelStop sets this back to zero.
	/// </summary>
	public static TimeSpan MissionTime = new TimeSpan(0);	//MissionTime - Game is Won or Failed. Retry the Mission
	public static int numRefuel = 0;											// Number of Refuel done. Default value = 0
	public static TimeSpan tryTime = new TimeSpan(0);			//TryTime - Current Game is Won or Failed : Retry Mission/New Mission
	public static int LastMission = 0;
	public static int SessionId;											// Integer that represents the number of Session in game.
	public static bool isInSession = false;								// Boolean to indicate if the Player is playing
	public static string Country = "UNKNOWN";							// String to store the country of the user.
	public static DateTime firstLaunchTime;								//Time at first Launch
	public static DateTime enteredTimeInShop;							// the time when you enter the secondary shop
	public static TimeSpan timeSpentInShop = new TimeSpan(0);							//Calculates the time spent inside the shop.
	public static DateTime enteredInMenuTime;							//the time when you enter a menu.
	public static TimeSpan shopTime = new TimeSpan(0);						//time spent in the shop during the session
	public static TimeSpan totalShopTime = new TimeSpan(0);				// global totaltime in shop
	public static TimeSpan menuTime = new TimeSpan(0);						//time spent in the menu during the session
	public static bool enteredInMenu = false;									// boolean value indicating the entrance int the Menu set to false if the user leave the menu
	public static TimeSpan totalMenuTime = new TimeSpan(0);				// total time that the user spent in the menu
	public static DateTime firstTimeMissionStart;							//Mission First Start time
	public static TimeSpan totalTimePlayed = new TimeSpan(0);			// total time that the user spent in game
	public static TimeSpan SessionPlaytime = new TimeSpan(0);			// moving counter for the total time played. not to be confused with Global Playtime
	public static TimeSpan levelsTime = new TimeSpan(0);
	public static TimeSpan totalLevelsTime = new TimeSpan(0);			//Total time spent playing.

	public static string uniqueID = "UNKNOWN";											// string that contain the UNIQUE ID to track. The Phone ID and user's email
	public static int TryID = 1;																	/*A try per mission. Default value is 1. Increments 
	 by one each time the mission is lost and restarted.

	Set to 1 when:
	-New Mission starts 
	-Current Mission is won */
	/* Indicates if during the Try ID, the mission is retried or
	the player quits to menu page.  when restarting the game */
	public static bool isMissionRetried = false;
	public static DateTime firstTryStartTime;							/*
	Start time of a Try - Set time when Mission is started for the first time
	OR when the Try ID change. Default value : TODAY.

	Usage : Used to calculate MissionTime / tryTime*/
	public static string networkType = "NA";							// Represents the NetworkType of the player
	public static string userAuthentificationType = "others";			 	//Type of authentification
	public static string userAction = "confirm";							//Action taken for authentification
	public static string authentificationError = "NA";						//authentification error details
	public static float moneySpent = 0.0f;									//Real Money Spent/Coins purchased in IAP
	public static string moneyCurrency = "NA";								//currency used to pay
	public static string packID = "Not Purchased";		//Pack ID; Must be terms used by store if Purchased.
	public static string offerType = "NA";									//type of offer
	public static string vallaraTransactionID = "NA";							//Store transaction ID
	public static string storeAction = "Failed";							//Used to know if a store transaction is Succeed or Failed
	public static string ErrorID = "NA"; //Error ID
	public static string achievementID; //Represents the different achievements the player unlocks.
	public static int numOfAchievements; //Stores the total number of achievements the player has unlocked.
	public static string sharingMedia = "NA"; //Defines the Social media being used to share tweets from the game.
	public static string sharingAction = "NA"; //Defines the sharing action taken by the player
	/// <summary>
	/// Returned as is until getAppVersion overwrites it with the value read on Android.
	/// </summary>
	private static string appVersion = "1.0.0";
	public static float totalHardMoneySpent;				//Total of hard money spent by the player for purchasing VC packs
	public static int consecutiveWins = 0;     //Numbers of consecutive wins which ever is greater so far.
	public static int numOfLevelsPlayed = 0;//Numbers of missions played in the game.
	/* END - Other */

    
	/* START - Functions */

	public static bool hasInternet()
	{
        // Reports only whether a network interface is available, not whether any server answers.
        return (Application.internetReachability != NetworkReachability.NotReachable);
	}


	/// <summary>
	/// Clears only these four fields. firstTimeMissionStart, firstTryStartTime and isMissionRetried
	/// keep their values.
	/// </summary>
	public static void resetLevelStop()										//reset to their default value
	{

		MissionTime = TimeSpan.Zero;
		numRefuel = 0;
		TryID = 1;
		tryTime = TimeSpan.Zero;

	}

	/// <summary>
	/// Initializes the uniqueID, the country and the networkType
	/// </summary>
	public static void initializeCountryUniqueIdNetworkType()
	{

		// uniqueID and Country are assigned before the Java calls, so they keep their new values
		// even if a call below throws.
		uniqueID = setPhoneID();
		Country = setCountry();
		// AndroidJavaClass works only in an Android player. The using blocks release the Java
		// references once the value is read.
		using (AndroidJavaClass NetworkState = new AndroidJavaClass("com.valdemex.NetworkState"))
		using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject context = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				networkType = NetworkState.CallStatic<string>("checknetworkStatus", context);
			}
		}

	}

	/// <summary>
	/// Initializes the App version.
	/// </summary>
	/// <returns>The app version.</returns>
	public static String getAppVersion()
	{

		using (AndroidJavaClass NetworkState = new AndroidJavaClass("com.valdemex.NetworkState"))
		using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject context = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Overwrites the cached field. If the Java call throws, the exception propagates
				// and the field keeps its earlier value.
				appVersion = NetworkState.CallStatic<string>("getAppVersion", context);
			}
		}

		return appVersion;
	}

	/// <summary>
	/// Calculates the total menu time. will be adding it every time.
	/// </summary>
	/// <returns>The total menu time.</returns>
	public static TimeSpan calculateTotalMenuTime()
	{

		// DateTime.Now is local time, so a daylight-saving change or a clock adjustment inside the
		// span shifts the result, and the result can go negative. If enteredInMenuTime was never
		// set, it is DateTime.MinValue and the span is about two thousand years.
		TimeSpan estimatedTotalMenuTime = System.DateTime.Now - enteredInMenuTime;
		return estimatedTotalMenuTime;
	}

	/// <summary>
	/// Calculates the total playtime of the user
	/// </summary>
	/// <returns>The total played time.</returns>
	public static TimeSpan calculateTotalPlayedTime()
	{

		// This is the wall-clock span since firstLaunchTime, including time the app was not
		// running. The local-time and unset-start rules of calculateTotalMenuTime apply here too.
		TimeSpan estimatedTotalPlayedTime = System.DateTime.Now - firstLaunchTime;
		return estimatedTotalPlayedTime;
	}

	/// <summary>
	/// Calculates the timespentin shop.
	/// </summary>
	/// <returns>The timespentin shop.</returns>
	public static TimeSpan  calculateTimeSpentInShop(){

		// Same rules as calculateTotalMenuTime, with enteredTimeInShop as the start.
		TimeSpan estimatedTotalShopTime = System.DateTime.Now - enteredTimeInShop;

		return estimatedTotalShopTime;

	}

	/// <summary>
	/// calculates the mission time
	/// </summary>
	/// <returns>The mission time.</returns>
	public static TimeSpan calculateMissionTime(){
		// Same rules as calculateTotalMenuTime, with firstTimeMissionStart as the start.
		TimeSpan missionTimeTemp = System.DateTime.Now - firstTimeMissionStart;
		return missionTimeTemp;
	}

	/// <summary>
	/// calculates the try time
	/// </summary>
	/// <returns>The try time.</returns>
	public static TimeSpan calculateTryTime(){
		// Same rules as calculateTotalMenuTime, with firstTryStartTime as the start.
		TimeSpan tryTimeTemp = System.DateTime.Now - firstTryStartTime;
		return  tryTimeTemp;
	}


	/// <summary>
	/// Sets the country.
	/// </summary>
	/// <returns>The country.</returns>
	public static String setCountry()
	{
        // Always returns the same fixed value; no device lookup happens.
        return "CN";
	}

	/// <summary>
	/// Sets the phone identifier.
	/// </summary>
	/// <returns>The phone identifier.</returns>
	public static String setPhoneID()
	{
		// Always returns the same fixed value; no device lookup happens.
		return string.Empty;
	}



	/// <summary>
	/// Gets the precised time. Used to print out time without the ending milliseconds
	/// </summary>
	/// <returns>The precised time.</returns>
	/// <param name="time">Time.</param>
	public static string getPrecisedTime(TimeSpan time){
		// Zero gets its own branch, though TimeSpan.Zero.ToString() gives the same text.
		if (TimeSpan.Zero == time) {
			return "00:00:00";
		}else{
			// TimeSpan.ToString() gives [-][d.]hh:mm:ss[.fffffff], so splitting on '.' separates
			// the day count, when there is one, and the seven-digit fraction.
			string[] tempTime = time.ToString().Split('.');
			// Only a span with a fraction has a fraction to cut. Without this check, a
			// whole-second span such as 1.02:03:04 would have its time part cut down to "02".
			if (time.Ticks % TimeSpan.TicksPerSecond != 0) {
				// Keeps the first two fraction digits without rounding: 01:02:03.4567890 becomes
				// 01:02:03.45.
				tempTime[tempTime.Length - 1] = tempTime[tempTime.Length - 1].Substring(0, 2);
			}
			// Join puts back the dots removed by Split, including the one after the day count.
			return string.Join(".", tempTime);
		}
	}



	/* END - Functions */

	// List of all the events to be tracked

	  /* START - Events */


	/// <summary>
	/// Logs the event START_SESSION
	/// </summary>
	public static void logEvent_START_SESSION()
	{
		// Dictionary.Add throws on a repeated key, so each key is added once per event. Prefixing
		// "" turns a value into a string and a null into an empty string. Floats are formatted
		// with the current culture.
		Dictionary<string, string> logParam_START_SESSION = new Dictionary<string, string>();

		logParam_START_SESSION.Add("Country", Country);
		logParam_START_SESSION.Add("ConnectionType", networkType);
		logParam_START_SESSION.Add("GlobalPlaytime", ""+getPrecisedTime(totalTimePlayed));
		logParam_START_SESSION.Add("TotalSoftMoneySpent", ""+softCurrencyBuyingCount);
		logParam_START_SESSION.Add("TotalHardMoneySpent", ""+totalHardMoneySpent);
		logParam_START_SESSION.Add("NbOfAchievements", ""+numOfAchievements);
	
		Analytics.logEvent(FE_START_SESSION, logParam_START_SESSION);

		// Debug Logs
		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor) {
			// Per-key logging runs only in development builds on a device, never in the Editor.
			foreach (KeyValuePair<string, string> pair in logParam_START_SESSION) {
				Debug.Log ("DIR_START_SESSION " + pair.Key.ToString () + "  " + pair.Value);
			}
		}


		// InfoConsole receives the same parameters in every build type.
		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_START_SESSION, "START_SESSION"), InfoConsoleCategory.Trackings);
	}

	/// <summary>
	/// Logs the event SHOP_EXIT
	/// </summary>
	public static void logEvent_SHOP_EXIT()
	{
		Dictionary<string, string> logParam_SHOP_EXIT = new Dictionary<string, string>();

		logParam_SHOP_EXIT.Add("ConnectionType", networkType);
		// The selected indices are zero-based, hence the +1: world index 0 and mission index 2
		// read "World 1, Mission 3".
		logParam_SHOP_EXIT.Add("LastMissionPlayed", "World " + (Main.selectedSolarSystem + 1) + ", Mission " + (Main.selectedMission + 1));
		// Built from the same selected indices as LastMissionPlayed, so both keys always carry
		// identical text.
		logParam_SHOP_EXIT.Add("BestMissionCompleted", "World " + (Main.selectedSolarSystem + 1) + ", Mission " + (Main.selectedMission + 1));
		// Sends the stored timeSpentInShop, which must be updated before this call.
		logParam_SHOP_EXIT.Add("TimeSpent", ""+ getPrecisedTime(timeSpentInShop));
		logParam_SHOP_EXIT.Add("CoinsAvailable", ""+Options.s_coins);					//only allowed to buy when 'played', so cannot be null..
		logParam_SHOP_EXIT.Add("CoinsSpent", "" + totalCoinsSpentInShop);
		logParam_SHOP_EXIT.Add("NbStoreVisits",""+numStoreVisit);
		logParam_SHOP_EXIT.Add("NbItemBought",""+numItemBought);
		logParam_SHOP_EXIT.Add("TotalCoinSpent", ""+softCurrencyBuyingCount);
		logParam_SHOP_EXIT.Add("TotalHardCurrencySpent", ""+totalHardMoneySpent);

		Analytics.logEvent(FE_SHOP_EXIT, logParam_SHOP_EXIT);

		// Debug Logs
		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor) {
			foreach (KeyValuePair<string, string> pair in logParam_SHOP_EXIT) {
				Debug.Log ("DIR_SECONDARY_SHOP_EXIT " + pair.Key.ToString () + "  " + pair.Value);
			}
		}

		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_SHOP_EXIT, "SHOP_EXIT"), InfoConsoleCategory.Trackings);
	}

	/// <summary>
	/// Logs the event LEVEL_STOP
	/// </summary>
	public static void logEvent_LEVEL_STOP()
	{
		Dictionary<string, string> logParam_LEVEL_STOP= new Dictionary<string, string>();
		logParam_LEVEL_STOP.Add("MissionId", "World " + (Main.selectedSolarSystem + 1) + ", Mission " + (Main.selectedMission + 1));
		logParam_LEVEL_STOP.Add("NbOfTries", ""+TryID);

		// Reads Main.m_gameScene, so this event needs the game scene to exist.
		if (Main.m_gameScene.m_lastMissionSucceeded)
		{
			// Three won stars give "3 Star". The failure text below starts with a space.
			logParam_LEVEL_STOP.Add("MissionOutcome", ""+Missions.getWonStarsCount()+" Star");
		}
		else
		{
			logParam_LEVEL_STOP.Add("MissionOutcome", " Failure");

		}

		logParam_LEVEL_STOP.Add("MissionTime", getPrecisedTime(MissionTime));
		// Collected coins plus mission-earned coins: 40 collected and 100 earned give 140.
		logParam_LEVEL_STOP.Add("MissionCoins", ""+(Main.m_gameScene.m_collectedCoins + Main.m_gameScene.m_missionCoinsEarned));
		logParam_LEVEL_STOP.Add("LevelCoins", ""+ Main.m_gameScene.m_collectedCoins);
		logParam_LEVEL_STOP.Add("NbRefuel", "" + numRefuel);

		Analytics.logEvent(FE_LEVEL_STOP, logParam_LEVEL_STOP);

		// Debug Logs
		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor) {
			foreach (KeyValuePair<string, string> pair in logParam_LEVEL_STOP) {
				Debug.Log ("DIR_LEVEL_STOP " + pair.Key.ToString () + "  " + pair.Value);
			}
		}

		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_LEVEL_STOP, "LEVEL_STOP"), InfoConsoleCategory.Trackings);
	}

	/// <summary>
	/// Logs the event TRY_STOP
	/// </summary>
	public static void logEvent_TRY_STOP()
	{
		Dictionary<string, string> logParam_TRY_STOP = new Dictionary<string, string>();
		// TryID starts at 1 and is set back to 1 by resetLevelStop.
		logParam_TRY_STOP.Add("TryID", ""+TryID);

		if (Main.m_gameScene.m_lastMissionSucceeded)
		{
			logParam_TRY_STOP.Add("TryOutput", ""+Missions.getWonStarsCount()+" Star");
		}
		else
		{
			logParam_TRY_STOP.Add("TryOutput", " Failure");
		}

		//TryTime calculates when the game is won or failed -> Retry/New Mission.
		logParam_TRY_STOP.Add("TryTime", getPrecisedTime(tryTime));


		// Only collected coins here; LEVEL_STOP also adds the mission-earned coins.
		logParam_TRY_STOP.Add("TryCoins", ""+Main.m_gameScene.m_collectedCoins);

		logParam_TRY_STOP.Add("TryGas", ""+Main.m_gameScene.m_collectedGasTanks);

		// Item levels are sent as the returned level plus one.
		logParam_TRY_STOP.Add("MissionRabbitStick", ""+ (RabbidItems.getBatItemLevel(false) + 1) );
		logParam_TRY_STOP.Add("MissionRabbitPropeler", ""+ (RabbidItems.getRocketItemLevel(false) + 1));

		logParam_TRY_STOP.Add("NbRefuel", "" + numRefuel);
		logParam_TRY_STOP.Add("MissionID", "World " + (Main.selectedSolarSystem + 1) + ", Mission " + (Main.selectedMission + 1));

		Analytics.logEvent(FE_TRY_STOP, logParam_TRY_STOP);

		// Debug Logs
		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor) {
			foreach (KeyValuePair<string, string> pair in logParam_TRY_STOP) {
				Debug.Log ("DIR_TRY_STOP " + pair.Key.ToString () + "  " + pair.Value);
			}
		}

		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_TRY_STOP, "TRY_STOP"), InfoConsoleCategory.Trackings);	

	}

	/// <summary>
	/// Logs the event STOP_SESSION
	/// </summary>
	public static void logEvent_STOP_SESSION()
	{

		Dictionary<string, string> logParam_STOP_SESSION= new Dictionary<string, string>();

		// Every value is read as stored, so session and total times must be accumulated before
		// this call.
		logParam_STOP_SESSION.Add("NbStoreVisit", ""+numStoreVisit + "");
		logParam_STOP_SESSION.Add("GlobalPlaytime", ""+ getPrecisedTime(totalTimePlayed));
		logParam_STOP_SESSION.Add("SessionPlaytime", ""+ getPrecisedTime(SessionPlaytime));
		logParam_STOP_SESSION.Add("MenuTime", ""+ getPrecisedTime(menuTime));
		logParam_STOP_SESSION.Add("LevelsTime", ""+getPrecisedTime(levelsTime));
		logParam_STOP_SESSION.Add("ShopTime", ""+ getPrecisedTime(shopTime));
		logParam_STOP_SESSION.Add("TotalMenuTime", ""+ getPrecisedTime(totalMenuTime));
		logParam_STOP_SESSION.Add("TotalLevelsTime", ""+ getPrecisedTime(totalLevelsTime));
		logParam_STOP_SESSION.Add("TotalShopTime", ""+getPrecisedTime(totalShopTime));
		logParam_STOP_SESSION.Add("PlayerCoins", ""+ Options.s_coins);

		Analytics.logEvent(FE_STOP_SESSION, logParam_STOP_SESSION);

		// Debug Logs
		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor) {
			foreach (KeyValuePair<string, string> pair in logParam_STOP_SESSION) {
				Debug.Log ("DIR_STOP_SESSION " + pair.Key.ToString () + "  " + pair.Value);
			}
		}

		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_STOP_SESSION, "STOP_SESSION"), InfoConsoleCategory.Trackings);

	}

	/// <summary>
	/// Logs the event RABBIT_MGMT
	/// </summary>
	public static void logEvent_RABBIT_MGMT()
	{
		Dictionary<string, string> logParam_RABBIT_MGMT = new Dictionary<string, string>();

		logParam_RABBIT_MGMT.Add("ApplicationID", ""+uniqueID);
		logParam_RABBIT_MGMT.Add("BeatingLvlEntering", ""+battingLVLEntering);
		logParam_RABBIT_MGMT.Add("BeatingLvlLeaving", ""+battingLVLLeaving);
		logParam_RABBIT_MGMT.Add("PropelerLvlEntering", ""+propelerLVLEntering);
		logParam_RABBIT_MGMT.Add("PropelerLvlLeaving", ""+propelerLVLLeaving);
		// Unlike ERRORS, there is no "" prefix here, so a null previousPage, its starting value,
		// stays null in the dictionary.
		logParam_RABBIT_MGMT.Add("PagePrevious", previousPage);
		logParam_RABBIT_MGMT.Add("PageNext", nextPage);
		logParam_RABBIT_MGMT.Add("LastMissionPlayed", "World " + (Main.selectedSolarSystem + 1) + ", Mission " + (Main.selectedMission + 1));

		Analytics.logEvent(FE_RABBIT_MGMT, logParam_RABBIT_MGMT);

		// Debug Logs
		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor) {
			foreach (KeyValuePair<string, string> pair in logParam_RABBIT_MGMT) {
				Debug.Log ("DIR_RABBIT_MGMT " + pair.Key.ToString () + "  " + pair.Value);
			}
		}

		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_RABBIT_MGMT, "RABBIT_MGMT"), InfoConsoleCategory.Trackings);
	}

	public static void logEvent_RABBIT_POS()
	{
		Dictionary<string, string> logParam_RABBIT_POS = new Dictionary<string, string>();
		// FlurryId and UserId both carry USER_ID.
		logParam_RABBIT_POS.Add("FlurryId", ""+USER_ID);
		logParam_RABBIT_POS.Add("UserId", ""+USER_ID);
		logParam_RABBIT_POS.Add("TryPosX", ""+Main.m_gameScene.m_batterLocation.x);
		logParam_RABBIT_POS.Add("TryPosY", ""+Main.m_gameScene.m_batterLocation.y);
		logParam_RABBIT_POS.Add("TryNumber", ""+TryID);
		logParam_RABBIT_POS.Add("MissionID", "World " + (Main.selectedSolarSystem + 1) + ", Mission " + (Main.selectedMission + 1));
		// SystemID stays zero-based while MissionID is one-based: index 0 sends "0" here and
		// "World 1" above.
		logParam_RABBIT_POS.Add("SystemID", ""+Main.selectedSolarSystem);
		logParam_RABBIT_POS.Add("TryTimeFromStart", ""+getPrecisedTime(tryTime));

		// Unlike the other events, this one has no debug-build log loop.
		Analytics.logEvent(FE_RABBIT_POS, logParam_RABBIT_POS);
		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_RABBIT_POS, FE_RABBIT_POS), InfoConsoleCategory.Trackings);
	}

	/// <summary>
	/// Logs the event SECONDARY_STORE_PURCHASE
	/// </summary>
	public static void logEvent_SECONDARY_STORE_PURCHASE()
	{
		// Read before the check, but its state machine is examined only when the current scene is
		// the game scene, because && short-circuits.
		GameScene gameScene = Main.m_gameScene;
		Dictionary<string, string> logParam_SECONDARY_STORE_PURCHASE = new Dictionary<string, string>();
		logParam_SECONDARY_STORE_PURCHASE.Add("ItemID", ""+ItemID);
		logParam_SECONDARY_STORE_PURCHASE.Add("SoftCurrencyValue", ""+softCurrencyValue);
		logParam_SECONDARY_STORE_PURCHASE.Add("WhereSpent", ""+whereSpent);
		logParam_SECONDARY_STORE_PURCHASE.Add("GlobalPlaytime", ""+getPrecisedTime(totalTimePlayed));

		if(Main.m_sceneManager.getCurrentScene() == Main.m_gameScene && (gameScene.m_stateMachine.getCurrentState() == gameScene.state_game))
		{
			logParam_SECONDARY_STORE_PURCHASE.Add("MissionID", "World " + (Main.selectedSolarSystem + 1) + ", Mission " + (Main.selectedMission + 1));
		}
		else
		{
			// Purchases outside active gameplay send an empty MissionID rather than leaving out
			// the key, so every event carries the same keys.
			logParam_SECONDARY_STORE_PURCHASE.Add("MissionID", "");
		}

		logParam_SECONDARY_STORE_PURCHASE.Add("SoftCurrencyBuyingCount", ""+ softCurrencyBuyingCount);

		Analytics.logEvent(FE_SECONDARY_STORE_PURCHASE, logParam_SECONDARY_STORE_PURCHASE);

		// Debug Logs
		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor) {
			foreach (KeyValuePair<string, string> pair in logParam_SECONDARY_STORE_PURCHASE) {
				Debug.Log ("DIR_SECONDARY_STORE_PURCHASE " + pair.Key.ToString () + "  " + pair.Value);
			}
		}

		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_SECONDARY_STORE_PURCHASE, "SECONDARY_STORE_PURCHASE"), InfoConsoleCategory.Trackings);
	}

	/// <summary>
	/// Logs the event AUTHENTIFICATION
	/// </summary>
	public static void logEvent_AUTHENTIFICATION()
	{
		Dictionary<string, string> logParam_AUTHENTIFICATION = new Dictionary<string, string>();

		logParam_AUTHENTIFICATION.Add("ApplicationID", ""+uniqueID);
		// The defaults "others", "confirm" and "NA" are sent when nothing has set these fields.
		logParam_AUTHENTIFICATION.Add("UserAuthentification", userAuthentificationType);
		logParam_AUTHENTIFICATION.Add("UserAction", userAction);
		logParam_AUTHENTIFICATION.Add("AuthentificationError", authentificationError);

		Analytics.logEvent(FE_AUTHENTIFICATION, logParam_AUTHENTIFICATION);

		// Debug Logs
		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor) {
			foreach (KeyValuePair<string, string> pair in logParam_AUTHENTIFICATION) {
				Debug.Log ("DIR_AUTHENTIFICATION " + pair.Key.ToString () + "  " + pair.Value);
			}
		}

		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_AUTHENTIFICATION, "AUTHENTIFICATION"), InfoConsoleCategory.Trackings);
	}

	/// <summary>
	/// Logs the event IAP
	/// </summary>
	public static void logEvent_IAP()
	{
		Dictionary<string, string> logParam_IAP = new Dictionary<string, string>();
		logParam_IAP.Add("ApplicationID", ""+uniqueID);
		logParam_IAP.Add("StoreAction", ""+storeAction);
		logParam_IAP.Add("MoneyCurrency", ""+moneyCurrency);
		// The float text follows the current culture, so the decimal separator can differ between
		// devices.
		logParam_IAP.Add("MoneySpent", ""+moneySpent);
		logParam_IAP.Add("GlobalPlaytime", ""+getPrecisedTime(totalTimePlayed));
		logParam_IAP.Add("StoreVisits", ""+numStoreVisit);
		logParam_IAP.Add("PackID", ""+packID);
		logParam_IAP.Add("OfferType", ""+offerType);
		logParam_IAP.Add("VallaraTransactionID", ""+vallaraTransactionID);

		Analytics.logEvent(FE_IAP, logParam_IAP);

		// Debug Logs
		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor) {
			foreach (KeyValuePair<string, string> pair in logParam_IAP) {
				Debug.Log ("DIR_IAP " + pair.Key.ToString () + "  " + pair.Value);
			}
		}
	
	
		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_IAP, "IAP"), InfoConsoleCategory.Trackings);


	}

	/// <summary>
	/// Logs the event VIRALITY
	/// </summary>
	public static void logEvent_VIRALITY(){
		Dictionary<string, string> logParam_VIRALITY = new Dictionary<string, string>();
		logParam_VIRALITY.Add("ApplicationID", ""+uniqueID);
		logParam_VIRALITY.Add("SharingMedia", ""+ sharingMedia);
		logParam_VIRALITY.Add("SharingAction", ""+ sharingAction);

		Analytics.logEvent(FE_VIRALITY, logParam_VIRALITY);

		// Debug Logs
		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor) {
			foreach (KeyValuePair<string, string> pair in logParam_VIRALITY) {
				Debug.Log ("DIR_VIRALITY " + pair.Key.ToString () + "  " + pair.Value);
			}
		}

		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_VIRALITY, "VIRALITY"), InfoConsoleCategory.Trackings);
	}

	/// <summary>
	/// Logs the event ERRORS
	/// </summary>
	public static void logEvent_ERRORS(){
		Dictionary<string, string> logParam_ERRORS = new Dictionary<string, string>();
		logParam_ERRORS.Add("ApplicationID", ""+uniqueID);
		logParam_ERRORS.Add("ErrorID", ErrorID);
		logParam_ERRORS.Add("LastMissionPlayed", "World " + (Main.selectedSolarSystem + 1) + ", Mission " + (Main.selectedMission + 1));
		logParam_ERRORS.Add("PagePrevious", ""+previousPage);
		logParam_ERRORS.Add("PageNext", ""+nextPage);

		Analytics.logEvent(FE_ERRORS, logParam_ERRORS);

		// Debug Logs
		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor) {
			foreach (KeyValuePair<string, string> pair in logParam_ERRORS) {
				Debug.Log ("DIR_ERRORS " + pair.Key.ToString () + "  " + pair.Value);
			}
		}

		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_ERRORS, "ERRORS"), InfoConsoleCategory.Trackings);
	}	


	/// <summary>
	/// Logs the event ACHIEVEMENTS
	/// </summary>
	public static void logEvent_ACHIEVEMENTS()
	{
		Dictionary<string, string> logParam_ACHIEVEMENTS = new Dictionary<string, string>();
		logParam_ACHIEVEMENTS.Add("ApplicationID", ""+uniqueID);
		// achievementID has no initializer and gets no "" prefix here, so the value sent can be
		// null.
		logParam_ACHIEVEMENTS.Add("AchievementID", achievementID);

		//Total time played by the user in hours, minutes and seconds from the first launch of the game.
		logParam_ACHIEVEMENTS.Add("GlobalPlaytime", ""+getPrecisedTime(totalTimePlayed));
		// SessionId is 0 if never assigned.
		logParam_ACHIEVEMENTS.Add("SessionNumber", ""+ SessionId);

		Analytics.logEvent(FE_ACHIEVEMENTS, logParam_ACHIEVEMENTS);

		// Debug Logs
		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor) {
			foreach (KeyValuePair<string, string> pair in logParam_ACHIEVEMENTS) {
				Debug.Log ("DIR_ACHIEVEMENTS " + pair.Key.ToString () + "  " + pair.Value);
			}
		}

		InfoConsole.Log ( ToolBox.DictionaryToString (logParam_ACHIEVEMENTS, "ACHIEVEMENTS"), InfoConsoleCategory.Trackings);
	}

	public static void logEvent_PAD()
	{
		Dictionary<string, string> logParam_PAD = new Dictionary<string, string>();

		// With no joysticks the loop does nothing, and Pad_ID is just this prefix.
		string padID = "Connected Controllers: ";

		// GetJoystickNames() is called again on every use. Two names "A" and "B" give "Connected
		// Controllers: A , B".
		for (int i = 0; i < Input.GetJoystickNames().Length; i++)
		{
			// The last name gets no trailing separator.
			if (i == (Input.GetJoystickNames().Length - 1))
			{
				padID = padID + Input.GetJoystickNames()[i]; //Append the device ID without the comma.
			}
			else
			{
				padID = padID + Input.GetJoystickNames()[i] + " , "; //Append the device ID with a comma+space.
			}
		}

		logParam_PAD.Add("Last_Map", "World " + (Main.selectedSolarSystem + 1) + ", Mission " + (Main.selectedMission + 1));
		logParam_PAD.Add("Pad_ID", padID);
		logParam_PAD.Add("Session_nb", ""+SessionId);
		// Sent as XP but holds the star count.
		logParam_PAD.Add("XP", ""+Options.stat_starCount);
		Analytics.logEvent(FE_PAD, logParam_PAD);

		if (UnityEngine.Debug.isDebugBuild && !Application.isEditor)
		{
			foreach (KeyValuePair<string, string> pair in logParam_PAD)
			{
				Debug.Log("DIR_PAD " + pair.Key.ToString() + "  " + pair.Value);
			}
		}

		InfoConsole.Log(ToolBox.DictionaryToString(logParam_PAD, "PAD"), InfoConsoleCategory.Trackings);
	}


	/* END - Events */
}
