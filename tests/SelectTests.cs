/*
 * Covers the solar-system and mission select screens and in-app purchases. Taps and pad keys move
 * through the menus, and missionLocked reads a mission button's lock flag by the button's name.
 * chargePaid and the report hooks on the Android and store plugin classes set the answer a charge
 * gets and capture what is shown or tracked. Purchase results are checked through PlayerPrefs
 * keys, coins and the pending order string.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Mogenplus;
using UnityEngine;
using Xunit;

public class SelectTests
{
	private static GameHarness startAtTitle()
	{
		GameHarness game = new GameHarness();
		Assert.True(game.runUntil("SplashState", 60));
		((MenuMissionsSelectState)Main.m_menuScene.state_missionSelect).buttonDict.Clear();
		// The static mission button dictionary was cleared just above, before leaving the title,
		// so buttons from earlier tests are gone.
		game.tap(480, 320);
		Assert.True(game.runUntil("MainMenuState", 120));
		return game;
	}

	private static void toSystems(GameHarness game)
	{
		// (480, 260) on the main menu opens the solar systems, and 10 more frames run before
		// further taps.
		game.tap(480, 260);
		Assert.True(game.runUntil("SolarSystemsState", 30));
		game.runFrames(10);
	}

	private static GameHarness toMissions(bool pad)
	{
		GameHarness game = startAtTitle();
		toSystems(game);
		// (105, 410) is the first system. Pad mode is switched on by reporting a joystick name.
		game.tap(105, 410);
		Assert.True(game.runUntil("MenuMissionsSelectState", 30));
		if (pad)
			Input.setJoystickNames("Gamepad");
		game.runFrames(5);
		return game;
	}

	private static bool missionLocked(int mission)
	{
		// Buttons are numbered from 1, so mission index n is the button named m_missionButtons[n +
		// 1].
		return ((SelectMissionButton)((MenuMissionsSelectState)Main.m_menuScene.state_missionSelect).buttonDict["m_missionButtons[" + (mission + 1) + "]"]).isLocked;
	}

	private static void chargePaid(IAP.Type type, int quantity)
	{
		// The paid answer is on only for this charge and is turned off in finally, even if charge
		// throws.
		MMPluginAndroid.s_answerPaid = true;
		try
		{
			IAP.charge(type, quantity);
		}
		finally
		{
			MMPluginAndroid.s_answerPaid = false;
		}
	}

	private static bool unlocked(int system, int mission)
	{
		return PlayerPrefs.GetInt(Missions.getMissionIdString(system, mission) + "_replayedCount_0") == 1;
	}

	[Fact]
	public void PlaySystemOneMissionOneStartsTheGameAndBackLeadsHome()
	{
		GameHarness game = startAtTitle();
		toSystems(game);
		game.tap(60, 580);
		Assert.True(game.runUntil("MainMenuState", 30));
		toSystems(game);
		game.tap(105, 410);
		Assert.True(game.runUntil("MenuMissionsSelectState", 30));
		game.tap(60, 580);
		Assert.True(game.runUntil("SolarSystemsState", 30));
		game.runFrames(10);
		game.tap(105, 410);
		Assert.True(game.runUntil("MenuMissionsSelectState", 30));
		game.runFrames(10);
		// (230, 450) is the first mission, and choosing it switches to the game scene with system
		// 0 and mission 0.
		game.tap(230, 450);
		game.runFrames(5);
		Assert.Same(Main.m_gameScene, Main.m_sceneManager.getCurrentScene());
		Assert.Equal(0, Main.selectedSolarSystem);
		Assert.Equal(0, Main.selectedMission);
	}

	[Fact]
	public void LockedSystemBuyAnsweredUnpaidChangesNothingAndToasts()
	{
		GameHarness game = startAtTitle();
		List<string> reports = new List<string>();
		Action<string> old = AndroidJavaObject.s_report;
		AndroidJavaObject.s_report = reports.Add;
		try
		{
			int coins = Options.s_coins;
			toSystems(game);
			// (255, 410) is the second system, which is locked. It asks a question whose second
			// button, at (640, 240), buys; the purchase is answered unpaid here.
			game.tap(255, 410);
			game.runFrames(3);
			Assert.True(UiNotifications.popupOnScreen);
			Assert.Equal(PopupType.Question, UiNotifications.popupType);
			game.tap(640, 240);
			game.runFrames(3);
			Assert.False(UiNotifications.popupOnScreen);
			// The unpaid answer must show toast 3, keep the coins and the lock, and leave the
			// order in the pending string with this suffix.
			Assert.Contains("showToast 3", reports);
			Assert.Equal(coins, Options.s_coins);
			Assert.NotEqual(1, PlayerPrefs.GetInt("SolarSystemUnlocked2"));
			Assert.EndsWith("-6-1|", PlayerPrefs.GetString("PenddingOrders"));
			Assert.Equal("SolarSystemsState", game.currentStateName());
		}
		finally
		{
			AndroidJavaObject.s_report = old;
		}
	}

	[Fact]
	public void MissionLockedUnderThreeStarsUnlessReplayedOrWonOrDemo()
	{
		GameHarness game = startAtTitle();
		// Missions 0 and 1 are won with 3 and 2 stars, mission 3 gets the replay marker and
		// mission 4 gets 1 star. Expected: 1 opens after 3 stars on 0, 2 stays locked after only 2
		// on 1, 3 opens by its marker, 4 opens by its own stars, and 5 stays locked after 1 star
		// on 4.
		PlayerPrefs.SetInt(Missions.getMissionIdString(0, 0) + "_wonStars", 3);
		PlayerPrefs.SetInt(Missions.getMissionIdString(0, 1) + "_wonStars", 2);
		PlayerPrefs.SetInt(Missions.getMissionIdString(0, 3) + "_replayedCount_0", 1);
		PlayerPrefs.SetInt(Missions.getMissionIdString(0, 4) + "_wonStars", 1);
		toSystems(game);
		game.tap(105, 410);
		Assert.True(game.runUntil("MenuMissionsSelectState", 30));
		Assert.False(missionLocked(0));
		Assert.False(missionLocked(1));
		Assert.True(missionLocked(2));
		Assert.False(missionLocked(3));
		Assert.False(missionLocked(4));
		Assert.True(missionLocked(5));

		// m_demoMode is private, so it is set by reflection on the live Main. Reopening the list
		// must then show missions 2 and 14 open.
		FieldInfo demo = typeof(Main).GetField("m_demoMode", BindingFlags.Instance | BindingFlags.NonPublic);
		demo.SetValue(UnityEngine.Object.FindObjectOfType(typeof(Main)), true);
		game.tap(60, 580);
		Assert.True(game.runUntil("SolarSystemsState", 30));
		game.runFrames(10);
		game.tap(105, 410);
		Assert.True(game.runUntil("MenuMissionsSelectState", 30));
		Assert.False(missionLocked(2));
		Assert.False(missionLocked(14));
	}

	[Fact]
	public void PaidCoinPackAddsItsCoins()
	{
		startAtTitle();
		int coins = Options.s_coins;
		chargePaid(IAP.Type.COINS_STARTERPACK, IAP.coinsPerPack[1]);
		Assert.Equal(coins + IAP.coinsPerPack[1], Options.s_coins);
		// A paid charge must leave no pending order behind.
		Assert.Equal("", PlayerPrefs.GetString("PenddingOrders"));
	}

	[Fact]
	public void PaidNextFiveMissionsCrossIntoTheNextSystem()
	{
		startAtTitle();
		// With missions 1 to 12 open, the five unlocked are 13 and 14 of system 0 plus 0 to 2 of
		// system 1, and system 1 is opened on the way. Mission 3 of system 1 stays locked.
		for (int mission = 1; mission <= 12; mission++)
			PlayerPrefs.SetInt(Missions.getMissionIdString(0, mission) + "_replayedCount_0", 1);
		chargePaid(IAP.Type.UNLOCK_5_LEVELS, 0);
		Assert.True(unlocked(0, 13));
		Assert.True(unlocked(0, 14));
		Assert.Equal(1, PlayerPrefs.GetInt("SolarSystemUnlocked2"));
		Assert.True(unlocked(1, 0));
		Assert.True(unlocked(1, 1));
		Assert.True(unlocked(1, 2));
		Assert.False(unlocked(1, 3));
	}

	[Fact]
	public void PaidPlanetOpensThatSystemOrAnotherWhenOpenAlready()
	{
		startAtTitle();
		// The first charge opens system index 3 (key SolarSystemUnlocked4), marking its first and
		// last missions. The same charge again is expected to open system index 1 instead, and not
		// index 2.
		chargePaid(IAP.Type.UNLOCK_PLANET, 3);
		Assert.Equal(1, PlayerPrefs.GetInt("SolarSystemUnlocked4"));
		Assert.True(unlocked(3, 0));
		Assert.True(unlocked(3, 14));
		Assert.NotEqual(1, PlayerPrefs.GetInt("SolarSystemUnlocked2"));

		chargePaid(IAP.Type.UNLOCK_PLANET, 3);
		Assert.Equal(1, PlayerPrefs.GetInt("SolarSystemUnlocked2"));
		Assert.True(unlocked(1, 14));
		Assert.NotEqual(1, PlayerPrefs.GetInt("SolarSystemUnlocked3"));
	}

	[Fact]
	public void OneDpadPressMovesOnePlace()
	{
		GameHarness game = toMissions(true);
		// From the start selection, one JoystickButton16 press moves to [2] and one
		// JoystickButton14 press moves to [7], five names on. A press counted twice would land
		// further along.
		game.key(KeyCode.JoystickButton16);
		Assert.Equal("m_missionButtons[2]", ControllerMapping.selectedButton);
		game.key(KeyCode.JoystickButton14);
		Assert.Equal("m_missionButtons[7]", ControllerMapping.selectedButton);
	}

	[Fact]
	public void PadPressThatOpensAPopupDoesNotAnswerIt()
	{
		GameHarness game = toMissions(true);
		List<string> billing = new List<string>();
		MMPluginAndroid.s_report = billing.Add;
		try
		{
			// JoystickButton0 on the selected button opens a question, and that same press must
			// not answer it, so no billing report yet. A second press answers it with exactly one
			// report and closes it.
			game.key(KeyCode.JoystickButton16);
			game.key(KeyCode.JoystickButton0);
			game.runFrames(5);
			Assert.True(UiNotifications.popupOnScreen);
			Assert.Empty(billing);
			game.key(KeyCode.JoystickButton0);
			game.runFrames(5);
			Assert.Single(billing);
			Assert.False(UiNotifications.popupOnScreen);
		}
		finally
		{
			MMPluginAndroid.s_report = null;
		}
	}

	[Fact]
	public void BackKeyOnMissionsGoesBackOneScreen()
	{
		GameHarness game = toMissions(false);
		// Escape goes back exactly one screen and stays there for 30 more frames.
		game.key(KeyCode.Escape);
		Assert.True(game.runUntil("SolarSystemsState", 30));
		game.runFrames(30);
		Assert.Equal("SolarSystemsState", game.currentStateName());
	}

	[Fact]
	public void MissionsListWaitsWhileItsQuestionIsOpen()
	{
		GameHarness game = toMissions(true);
		// (325, 450) opens a question. While it is open, taps on a mission and on back, and
		// JoystickButton2, must all be ignored. JoystickButton1 then closes it without leaving the
		// screen.
		game.tap(325, 450);
		game.runFrames(5);
		Assert.True(UiNotifications.popupOnScreen);
		game.tap(230, 450);
		game.tap(60, 580);
		game.key(KeyCode.JoystickButton2);
		game.runFrames(5);
		Assert.True(UiNotifications.popupOnScreen);
		game.key(KeyCode.JoystickButton1);
		game.runFrames(5);
		Assert.False(UiNotifications.popupOnScreen);
		Assert.Equal("MenuMissionsSelectState", game.currentStateName());
		game.tap(230, 450);
		Assert.True(game.runUntil("IntroState", 30));
	}

	[Fact]
	public void CancelledChargeToastsTracksAndAppliesNothing()
	{
		startAtTitle();
		List<string> reports = new List<string>();
		AndroidJavaObject.s_report = reports.Add;
		MSDK.s_report = reports.Add;
		// With the canceled answer, the charge must show toast 2, track a 7_IAP event with
		// StoreAction=User Canceled and leave the coins unchanged. The hooks and the flag are
		// reset in finally.
		MMPluginAndroid.s_answerCanceled = true;
		int coins = Options.s_coins;
		try
		{
			IAP.charge(IAP.Type.COINS_STARTERPACK, IAP.coinsPerPack[1]);
		}
		finally
		{
			MMPluginAndroid.s_answerCanceled = false;
			AndroidJavaObject.s_report = null;
			MSDK.s_report = null;
		}
		Assert.Contains("showToast 2", reports);
		Assert.Contains(reports, l => l.StartsWith("event 7_IAP {") && l.Contains("StoreAction=User Canceled"));
		Assert.Equal(coins, Options.s_coins);
	}
}
