/*
 * Plays missions end to end through GameHarness. startMission goes straight from the splash into
 * the game scene for a chosen system and mission, and toGameState waits until play begins. Taps at
 * the constant coordinates then launch, pause, resume, retry or switch music. Tests check
 * distance, fuel, temperature, stars, unlock markers in PlayerPrefs and which popups appear.
 * Static state such as active items, mission buttons and mission parameters outlives a test, so
 * the helpers and tests clear or restore it.
 */
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// Screen positions of the in-game buttons on the 960×640 screen the harness sets.
	/// </summary>
	private const float LAUNCH_X = 840f, LAUNCH_Y = 120f;
	private const float PAUSE_X = 80f, PAUSE_Y = 480f;
	private const float RESUME_X = 480f, RESUME_Y = 420f;
	private const float RETRY_X = 950f, RETRY_Y = 590f;
	private const float MUSIC_X = 360f, MUSIC_Y = 100f;

	private static GameHarness startMission(int system, int mission)
	{
		GameHarness game = new GameHarness();
		Assert.True(game.runUntil("SplashState", 60));
		// Active items and the mission-select buttons are static and survive earlier tests, so
		// both are emptied before the mission starts.
		ItemManager.Instance.m_activeItems.Clear();
		((MenuMissionsSelectState)Main.m_menuScene.state_missionSelect).buttonDict.Clear();
		Main.selectedSolarSystem = system;
		Main.selectedMission = mission;
		// This skips the menus by setting the selected system and mission and opening the game
		// scene directly.
		Main.m_sceneManager.changeScene(Main.m_gameScene);
		Assert.True(game.runUntil("IntroState", 10));
		return game;
	}

	private static void toGameState(GameHarness game)
	{
		// Waits up to 200 frames for the intro to hand over, then runs 5 more frames before any
		// input is sent.
		Assert.True(game.runUntil("GameState", 200));
		game.runFrames(5);
	}

	private static void exitFromSummary(GameHarness game)
	{
		// (10, 590) is the summary's exit back to mission select.
		game.tap(10f, 590f);
		Assert.True(game.runUntil("MenuMissionsSelectState", 30));
	}

	private static int countPrompts(GameHarness game, int frames)
	{
		int count = 0;
		bool wasOnScreen = UiNotifications.popupOnScreen;
		for (int i = 0; i < frames; i++)
		{
			game.runFrames(1);
			// Only changes from no popup to a popup are counted, so one popup kept up for many
			// frames counts once.
			if (UiNotifications.popupOnScreen && !wasOnScreen)
				count++;
			wasOnScreen = UiNotifications.popupOnScreen;
		}
		return count;
	}

	[Fact]
	public void MissionLaunchFliesAndEndsInSummary()
	{
		GameHarness game = startMission(0, 0);
		toGameState(game);
		GameState state = (GameState)Main.m_gameScene.state_game;
		Assert.False(Main.m_gameScene.m_flyingRabbid.m_hasBeenLaunched);
		Assert.True(state.m_launchButton.isVisible);

		game.tap(LAUNCH_X, LAUNCH_Y);
		game.runFrames(5);
		Assert.True(Main.m_gameScene.m_flyingRabbid.m_hasBeenLaunched);
		// Distance must keep growing after launch, checked over another 5 frames.
		float distance = Main.m_gameScene.m_travelledDistance;
		game.runFrames(5);
		Assert.True(Main.m_gameScene.m_travelledDistance > distance);

		Assert.True(game.runUntil("SummaryState", 600));
		Assert.True(Main.m_gameScene.m_lastMissionSucceeded);
		Assert.True(Timer.TimerValue > 0f);
	}

	[Fact]
	public void WinRecordsStarsAndUnlocksNextMissionWithThreeStars()
	{
		GameHarness game = startMission(0, 0);
		toGameState(game);
		game.tap(LAUNCH_X, LAUNCH_Y);
		Assert.True(game.runUntil("SummaryState", 600));

		Assert.Equal(3, Missions.getWonStarsCount());
		Assert.Equal(3, Missions.GetWonStars(0, 0));
		// A replayedCount_0 of 1 on the next mission is the marker these tests treat as unlocked.
		Assert.Equal(1, PlayerPrefs.GetInt(Missions.getMissionIdString(0, 1) + "_replayedCount_0"));

		game.runFrames(90);
		// After 90 frames on the summary, (950, 50) starts the next mission, index 1.
		game.tap(950f, 50f);
		Assert.True(game.runUntil("IntroState", 30));
		Assert.Equal(1, Main.selectedMission);
	}

	[Fact]
	public void WinWithFewerThanThreeStarsKeepsNextMissionLocked()
	{
		GameHarness game = startMission(0, 12);
		MissionParameters mission = Missions.GetCurrentMissionParameters();
		int target = mission.Target;
		toGameState(game);
		game.tap(LAUNCH_X, LAUNCH_Y);
		game.runFrames(5);
		// The target is raised only after launch, so the flight still wins but earns fewer stars.
		// The finally block puts it back so later tests see the unchanged target.
		mission.Target = 2000;
		try
		{
			Assert.True(game.runUntil("SummaryState", 600));
		}
		finally
		{
			mission.Target = target;
		}

		Assert.True(Main.m_gameScene.m_lastMissionSucceeded);
		Assert.InRange(Missions.getWonStarsCount(), 1, 2);
		Assert.Equal(0, PlayerPrefs.GetInt(Missions.getMissionIdString(0, 13) + "_replayedCount_0"));
	}

	[Fact]
	public void WinOfLastMissionOpensNextSystem()
	{
		GameHarness game = startMission(0, 14);
		// Marking the tutorial as seen keeps it from appearing, and the activated boost must show
		// up as the first selected boost.
		PlayerPrefs.SetInt(Missions.getMissionIdString(0, 14) + "_hasSeenTutorial", 1);
		ItemManager.Instance.Activate(ConsumableItemId.BOOST_ROCKET1);
		toGameState(game);
		Assert.Equal(ConsumableItemId.BOOST_ROCKET1, ((GameState)Main.m_gameScene.state_game).SelectedBoosts[0]);
		game.tap(LAUNCH_X, LAUNCH_Y);
		Assert.True(game.runUntil("SummaryState", 600));

		Assert.Equal(3, Missions.getWonStarsCount());
		// Winning mission 14 of system 0 must set SolarSystemUnlocked2 and mark the first mission
		// of system 1 as unlocked.
		Assert.Equal(1, PlayerPrefs.GetInt("SolarSystemUnlocked2"));
		Assert.Equal(1, PlayerPrefs.GetInt(Missions.getMissionIdString(1, 0) + "_replayedCount_0"));
	}

	[Fact]
	public void FailShowsFailedDescriptionAndRetryStartsAgain()
	{
		GameHarness game = startMission(0, 0);
		toGameState(game);
		// Tapping (480, 100) instead of the launch button is expected to end the mission as a
		// failure.
		game.tap(480f, 100f);
		Assert.True(game.runUntil("SummaryState", 600));

		Assert.False(Main.m_gameScene.m_lastMissionSucceeded);
		Assert.True(Main.m_gameScene.MissionDescriptionBig.IsMissionFailed);
		Assert.Equal(0, Missions.GetWonStars(0, 0));

		game.runFrames(30);
		// Retry must reset the flight: not launched and zero distance.
		game.tap(RETRY_X, RETRY_Y);
		Assert.True(game.runUntil("GameState", 30));
		Assert.False(Main.m_gameScene.m_flyingRabbid.m_hasBeenLaunched);
		Assert.Equal(0f, Main.m_gameScene.m_travelledDistance);

		game.runFrames(5);
		game.tap(480f, 100f);
		Assert.True(game.runUntil("SummaryState", 600));
		game.runFrames(30);
		exitFromSummary(game);
	}

	[Fact]
	public void EveryThirdFailOutsideFirstMissionsRemindsBlackHole()
	{
		GameHarness game = startMission(1, 0);
		// Three failures in a row, with retries between them; the reminder must appear only after
		// the third.
		for (int fail = 1; fail <= 3; fail++)
		{
			toGameState(game);
			game.tap(480f, 100f);
			Assert.True(game.runUntil("SummaryState", 600));
			game.runFrames(40);
			if (fail < 3)
			{
				Assert.False(UiNotifications.popupOnScreen && UiNotifications.popupType == PopupType.RemindBlackHole);
				game.tap(RETRY_X, RETRY_Y);
			}
		}
		Assert.True(UiNotifications.popupOnScreen);
		Assert.Equal(PopupType.RemindBlackHole, UiNotifications.popupType);
		// (320, 240) is the popup's first button, and tapping it closes the popup.
		game.tap(320f, 240f);
		game.runFrames(5);
		Assert.False(UiNotifications.popupOnScreen);
		exitFromSummary(game);
	}

	[Fact]
	public void FirstMissionsOfSystemOneNeverRemindBlackHole()
	{
		// Mission 0 of system 0 must give no reminder, even on the third failure.
		GameHarness game = startMission(0, 0);
		for (int fail = 1; fail <= 3; fail++)
		{
			toGameState(game);
			game.tap(480f, 100f);
			Assert.True(game.runUntil("SummaryState", 600));
			game.runFrames(40);
			Assert.False(UiNotifications.popupOnScreen && UiNotifications.popupType == PopupType.RemindBlackHole);
			if (fail < 3)
				game.tap(RETRY_X, RETRY_Y);
		}
		exitFromSummary(game);
	}

	[Fact]
	public void FuelRunsOutAndIsCounted()
	{
		GameHarness game = startMission(0, 3);
		// Mission 3 first shows a tutorial image with an alert popup, which must be dismissed
		// before play.
		Assert.True(game.runUntil("TutorialImageState", 200));
		game.runFrames(5);
		Assert.Equal(PopupType.Alert, UiNotifications.popupType);
		game.tap(480f, 240f);
		toGameState(game);
		FlyingRabbid rabbid = Main.m_gameScene.m_flyingRabbid;
		Assert.True(rabbid.HasJetpack);
		float fuel = rabbid.m_fuel;
		Assert.Equal(Options.getPlayerFuel(), fuel);

		// (700, 320) launches. A touch then held at the centre burns fuel until it empties once,
		// for at most 200 frames or until the flight ends.
		game.tap(700f, 320f);
		Input.setTouch(0, new Vector2(480f, 320f), TouchPhase.Began);
		game.runFrames(1);
		Input.setTouch(0, new Vector2(480f, 320f), TouchPhase.Stationary);
		for (int i = 0; i < 200 && rabbid.EmptiedFuelTimes == 0 && !rabbid.HasEnded; i++)
			game.runFrames(1);
		Input.setTouch(0, new Vector2(480f, 320f), TouchPhase.Ended);
		game.runFrames(1);

		Assert.Equal(0f, rabbid.m_fuel);
		Assert.Equal(1, rabbid.EmptiedFuelTimes);

		game.runFrames(3);
		Assert.Equal(PopupType.TextWhileActionNotCompleted, UiNotifications.popupType);
		GameState state = (GameState)Main.m_gameScene.state_game;
		// After emptying, a prompt shows and the refill button appears at the launch position.
		// Tapping it fills the tank to Config.fuelTankSize and costs RefillFuelPrizes[0] coins.
		Assert.True(state.m_refillButton.isVisible);
		int coins = Options.s_coins;
		game.tap(LAUNCH_X, LAUNCH_Y);
		game.runFrames(3);
		Assert.Equal(Config.fuelTankSize, rabbid.m_fuel);
		Assert.Equal(coins - GameDataBank.Instance.PrizesConfiguration.RefillFuelPrizes[0], Options.s_coins);
		Assert.False(UiNotifications.popupOnScreen);
	}

	/// <summary>
	/// Launches mission 2 at the given rocket level, then either holds a touch at the centre for 90
	/// frames or sends only Ended, and returns the distance. Fuel must have dropped only when the
	/// touch was held, and the flight must still be running.
	/// </summary>
	private static float flightDistance(bool p_held, int p_rocketLevel = 1)
	{
		GameHarness game = startMission(0, 2);
		Options.stat_rocketLevel = p_rocketLevel;
		toGameState(game);
		game.tap(700f, 320f);
		Input.setTouch(0, new Vector2(480f, 320f), p_held ? TouchPhase.Began : TouchPhase.Ended);
		game.runFrames(1);
		Input.setTouch(0, new Vector2(480f, 320f), p_held ? TouchPhase.Stationary : TouchPhase.Ended);
		game.runFrames(90);
		Input.setTouch(0, new Vector2(480f, 320f), TouchPhase.Ended);
		Assert.False(Main.m_gameScene.m_flyingRabbid.HasEnded);
		Assert.Equal(p_held, Main.m_gameScene.m_flyingRabbid.m_fuel < Options.getPlayerFuel());
		Assert.True(Main.m_gameScene.m_flyingRabbid.m_fuel > 0f);
		return Main.m_gameScene.m_travelledDistance;
	}

	[Fact]
	public void HeldTouchBurnsTheJetpackAndFliesFurther()
	{
		float distance = flightDistance(false);
		float held = flightDistance(true);
		// Holding must add more than 200 to the distance, and rocket level 50 held must add more
		// than 200 again over level 1 held.
		Assert.True(held > distance + 200f);
		Assert.True(flightDistance(true, 50) > held + 200f);
	}

	[Fact]
	public void TemperatureFallsOnlyFarFromPlanets()
	{
		GameHarness game = startMission(0, 0);
		toGameState(game);
		// (900, 320) launches here.
		game.tap(900f, 320f);
		FlyingRabbid rabbid = Main.m_gameScene.m_flyingRabbid;
		SolarSystem system = Main.m_gameScene.m_solarSystem;
		float temperature = rabbid.m_temperature;
		bool fell = false;
		while (game.currentStateName() == "GameState")
		{
			game.runFrames(1);
			if (rabbid.m_temperature < temperature)
			{
				fell = true;
				for (int i = 0; i < system.planetCount; i++)
					Assert.True((system.planet[i].pos - rabbid.m_pos).magnitude - system.planet[i].size >= Config.freezeDistance - rabbid.m_velocity.magnitude * Time.fixedDeltaTime * 2f);
			}
			temperature = rabbid.m_temperature;
		}
		Assert.True(fell);
		Assert.True(rabbid.m_isFrozen);
	}

	[Fact]
	public void PauseDuringFlightAndResume()
	{
		GameHarness game = startMission(0, 0);
		toGameState(game);
		game.tap(LAUNCH_X, LAUNCH_Y);
		game.runFrames(3);
		game.tap(PAUSE_X, PAUSE_Y);
		Assert.True(game.runUntil("PauseState", 10));
		float distance = Main.m_gameScene.m_travelledDistance;
		// Distance must stay the same over 30 paused frames.
		game.runFrames(30);
		Assert.Equal(distance, Main.m_gameScene.m_travelledDistance);

		game.tap(RESUME_X, RESUME_Y);
		Assert.True(game.runUntil("GameState", 10));
		game.runFrames(3);
		Assert.True(Main.m_gameScene.m_travelledDistance > distance);
	}

	[Fact]
	public void PauseOverLaunchPromptAndResume()
	{
		GameHarness game = startMission(0, 0);
		toGameState(game);
		// Before launch the launch prompt is showing, and it must still be on screen after pausing
		// and resuming.
		Assert.Equal(PopupType.TextWhileActionNotCompleted, UiNotifications.popupType);
		game.tap(PAUSE_X, PAUSE_Y);
		Assert.True(game.runUntil("PauseState", 10));
		game.tap(RESUME_X, RESUME_Y);
		Assert.True(game.runUntil("GameState", 10));
		Assert.True(UiNotifications.popupOnScreen);
	}

	[Fact]
	public void MusicSwitchedOnInPauseIsHeardAfterResume()
	{
		GameHarness game = startMission(0, 0);
		// Music is off on entering play and is switched on from the pause screen; after resuming
		// it must play at Config.musicMaxVol.
		Options.pref_musicOn = false;
		toGameState(game);
		game.tap(PAUSE_X, PAUSE_Y);
		Assert.True(game.runUntil("PauseState", 10));
		game.tap(MUSIC_X, MUSIC_Y);
		game.tap(RESUME_X, RESUME_Y);
		Assert.True(game.runUntil("GameState", 10));
		game.runFrames(100);
		Assert.True(AudioStorage.playingMusicId >= 0);
		Assert.Equal(Config.musicMaxVol, AudioStorage.MusicTargetVolume);
		game.tap(LAUNCH_X, LAUNCH_Y);
		game.runFrames(3);
	}

	[Fact]
	public void ForcePauseGoesToPauseInFlightAndResetsBeforeLaunch()
	{
		GameHarness game = startMission(0, 0);
		toGameState(game);
		// Before launch, a forced pause leaves the game in GameState; after launch, the same call
		// leads to PauseState.
		Main.ForcePauseGame();
		game.runFrames(3);
		Assert.Equal("GameState", game.currentStateName());
		Assert.False(Main.m_gameScene.m_flyingRabbid.m_hasBeenLaunched);

		game.tap(LAUNCH_X, LAUNCH_Y);
		game.runFrames(3);
		Main.ForcePauseGame();
		game.runFrames(2);
		Assert.Equal("PauseState", game.currentStateName());
	}

	[Fact]
	public void InGameShopOpensFromCoinCounterAndBoostIsBought()
	{
		GameHarness game = startMission(0, 10);
		toGameState(game);
		GameState state = (GameState)Main.m_gameScene.state_game;
		Assert.NotNull(state.m_coinCounter.m_button);

		// 100 coins are added so the boost can be bought. (80, 80) is the coin counter, and the
		// panel's centre buys BOOST_ROCKET1 for its configured prize.
		Options.AddCoins(100, false, false);
		game.tap(80f, 80f);
		game.runFrames(3);
		Assert.True(state.m_boostPanel.IsShown);
		game.tap(480f, 240f);
		game.runFrames(3);
		Assert.Equal(ConsumableItemId.BOOST_ROCKET1, state.SelectedBoosts[0]);
		Assert.Equal(100 - GameDataBank.Instance.ConsumableItemsConfiguration.GetConsumableItemConf(ConsumableItemId.BOOST_ROCKET1).Prize, Options.s_coins);

		// (796, 614) opens the in-game gear screen, and Escape closes it again.
		game.tap(796f, 614f);
		Assert.True(game.runUntil("InGameGearState", 10));
		game.key(KeyCode.Escape);
		Assert.True(game.runUntil("GameState", 10));
		// The bought boost stays active in the static ItemManager, so it is cleared for later
		// tests.
		ItemManager.Instance.m_activeItems.Clear();
	}

	[Fact]
	public void FirstMissionShowsItsTutorialPromptOnce()
	{
		GameHarness game = startMission(0, 0);
		// No prompt may show during the intro. The tutorial prompt shows once play starts,
		// launching removes it, and none may follow within 60 frames.
		Assert.False(UiNotifications.popupOnScreen);
		Assert.True(game.runUntil("GameState", 200));
		game.runFrames(5);
		Assert.True(UiNotifications.popupOnScreen);
		Assert.Equal(PopupType.TextWhileActionNotCompleted, UiNotifications.popupType);
		game.tap(LAUNCH_X, LAUNCH_Y);
		game.runFrames(3);
		Assert.False(UiNotifications.popupOnScreen);
		Assert.Equal(0, countPrompts(game, 60));
	}

	[Fact]
	public void JetpackPromptAppearsInItsMissionOnce()
	{
		GameHarness game = startMission(0, 2);
		toGameState(game);
		Assert.True(UiNotifications.popupOnScreen);
		Assert.Equal(PopupType.TextWhileActionNotCompleted, UiNotifications.popupType);
		game.tap(LAUNCH_X, LAUNCH_Y);
		game.runFrames(3);
		Assert.False(UiNotifications.popupOnScreen);
		Assert.True(game.runUntil("SummaryState", 600));
		game.runFrames(30);
		game.tap(RETRY_X, RETRY_Y);
		Assert.True(game.runUntil("GameState", 30));
		// After a retry of the same mission, no prompt may appear within 30 frames.
		Assert.Equal(0, countPrompts(game, 30));
	}

	[Fact]
	public void WinningLastMissionOfLastSystemEndsTheGame()
	{
		GameHarness game = startMission(11, 14);
		toGameState(game);
		// Setting the distance to twice the target makes the ending tap count as a win, the last
		// one in the game.
		Main.m_gameScene.m_travelledDistance = Missions.GetCurrentMissionParameters().Target * 2f;
		game.tap(480f, 100f);
		Assert.True(game.runUntil("SummaryState", 600));
		Assert.True(Main.CameFromGameEnd);
		// After 160 summary frames the greeting image popup shows, and tapping it leads to
		// InfoState.
		game.runFrames(160);
		Assert.True(UiNotifications.popupOnScreen);
		Assert.Equal(PopupType.GreetingImage, UiNotifications.popupType);
		game.tap(480f, 320f);
		Assert.True(game.runUntil("InfoState", 30));
	}
}
