/*
 * Drives the whole game through GameHarness to check the services around play: saved prefs, music
 * playback, tracking events to the SDK, sharing, pad input and session timers. Each test boots to
 * the title menu or a later screen with taps, frame runs and bounded state waits. It then reads
 * static game state or lines captured by report hooks. The hooks (AudioSource, MSDK,
 * AndroidJavaObject) are static and shared by all tests, so each test sets its hook to null again
 * once it has what it needs.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class ShareListener : MonoBehaviour
{
	public int m_emails;

	/// <summary>
	/// Nothing else here raises m_emails, so the share test's counts of one show this ran exactly
	/// once per listener.
	/// </summary>
	void onEmailPostCompleted()
	{
		m_emails++;
	}
}

public class ServicesTests
{
	/// <summary>
	/// Writes the given tab-separated name/value lines to a new temp file and returns its path,
	/// which GameHarness takes as its prefs source.
	/// </summary>
	private static string prefsFile(string lines)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, lines);
		return file;
	}

	/// <summary>
	/// Fails fast if the splash is not up within 60 frames or the title menu within 120 after the
	/// tap.
	/// </summary>
	private static GameHarness toTitleMenu(string prefs)
	{
		GameHarness game = new GameHarness(prefs);
		Assert.True(game.runUntil("SplashState", 60));
		game.tap(480, 320);
		Assert.True(game.runUntil("MainMenuState", 120));
		return game;
	}

	[Fact]
	public void ProgressAndSwitchesAreKeptAcrossARestartWithTheSamePrefs()
	{
		// Starts with 5000 coins, power level 1 and music on, so each change made below shows up
		// as a difference.
		string prefs = prefsFile("optionsSaved\t1\nstat_coins\t5000\nstat_powerLevel\t1\npref_musicOn\t1\npref_soundsOn\t1\n");
		GameHarness game = toTitleMenu(prefs);
		game.tap(740, 68);
		game.tap(100, 68);
		Assert.True(game.runUntil("MenuGearState", 90));
		game.runFrames(30);
		game.tap(152, 200);
		game.runFrames(10);
		int coins = Options.s_coins;
		// The upgrade tap must have spent coins and raised the level from 1 to 2, and music must
		// now be off.
		Assert.True(coins < 5000 && Options.stat_powerLevel == 2 && !Options.pref_musicOn);
		game.tap(60, 580);
		Assert.True(game.runUntil("MainMenuState", 30));
		// A pause message, a frame and a save flush the changed values into the prefs file before
		// the restart.
		PlayerLoop.sendToAll("OnApplicationPause", true);
		game.runFrames(1);
		PlayerPrefs.Save();

		// Clobbers the in-memory values so that only a reload from the prefs file can bring back
		// the saved coins, level 2 and music off.
		Options.ForceCoinValue(0);
		Options.stat_powerLevel = 0;
		Options.pref_musicOn = true;
		new GameHarness(prefs).runFrames(1);
		Assert.Equal(coins, Options.s_coins);
		Assert.Equal(2, Options.stat_powerLevel);
		Assert.False(Options.pref_musicOn);
	}

	[Fact]
	public void MusicThatIsOffNeverStartsAndALoopFollowsTheFirstMusic()
	{
		List<string> music = new List<string>();
		// Records only play calls of the two tracks, adding " loop" when the source loops, so the
		// list shows order and looping.
		AudioSource.s_onPlayStop = (source, play) =>
		{
			if (play && (source.clip.name == "BigBang_Main_FullMix" || source.clip.name == "Chili_WithoutVocals_01"))
				music.Add(source.clip.name + (source.loop ? " loop" : ""));
		};
		// These prefs hold only optionsSaved; 90 frames at the menu must pass without either track
		// starting.
		GameHarness game = toTitleMenu(prefsFile("optionsSaved\t1\n"));
		game.runFrames(90);
		Assert.Empty(music);

		Options.pref_musicOn = true;
		AudioStorage.playMusic(HSound.BIGBANG_MAIN_FULLMIX, 1f, "firstMusic");
		AudioStorage.enqueueMusic(HSound.CHILI_WITHOUTVOCALS_01, 0.2f, "loopMusic", true);
		game.runFrames(90);
		// Cleared before asserting so the static hook does not outlive this test, even when the
		// assertion fails.
		AudioSource.s_onPlayStop = null;
		Assert.Equal(new string[] { "BigBang_Main_FullMix", "Chili_WithoutVocals_01 loop" }, music);
	}

	[Fact]
	public void TrackingEventsReachTheSdkWithTheirParametersAsTheScreensChange()
	{
		List<string> sdk = new List<string>();
		MSDK.s_report = sdk.Add;
		GameHarness game = toTitleMenu(null);
		game.tap(100, 68);
		Assert.True(game.runUntil("MenuGearState", 90));
		game.runFrames(30);
		game.key(KeyCode.Escape);
		Assert.True(game.runUntil("MainMenuState", 90));
		MSDK.s_report = null;
		Assert.Contains(sdk, l => l.StartsWith("event 1_START_SESSION {Country="));
		Assert.Contains(sdk, l => l.StartsWith("event 10_SECONDARY_SHOP_EXIT {") && l.Contains("CoinsAvailable=0"));
		Assert.Contains(sdk, l => l.StartsWith("event 25_RABBIT_MGMT {") && l.Contains("PageNext=MenuGearState"));
	}

	[Fact]
	public void AShareReachesEachListenerOnceAndDoShareEndsInTheAndroidShare()
	{
		List<string> device = new List<string>();
		AndroidJavaObject.s_report = device.Add;
		GameHarness game = new GameHarness();
		game.runFrames(2);
		ShareListener a = new GameObject("a").AddComponent(typeof(ShareListener)) as ShareListener;
		ShareListener b = new GameObject("b").AddComponent(typeof(ShareListener)) as ShareListener;
		// a is added twice, yet each listener must get exactly one email callback.
		SharingManager.getInstance().addListener(a.gameObject);
		SharingManager.getInstance().addListener(a.gameObject);
		SharingManager.getInstance().addListener(b.gameObject);
		SharingManager.getInstance().shareMessage(SharingManager.Service.Email, "my score");
		Assert.Equal(1, a.m_emails);
		Assert.Equal(1, b.m_emails);

		Main.instance.doShare();
		game.runFrames(2);
		AndroidJavaObject.s_report = null;
		// doShare must end in a device share whose line ends with the screenshot file name.
		Assert.Contains(device, l => l.StartsWith("share rabbids share ") && l.EndsWith("Screenshot.png"));
	}

	[Fact]
	public void PadKeysWorkOnlyWhileAPadIsConnected()
	{
		List<string> sdk = new List<string>();
		MSDK.s_report = sdk.Add;
		GameHarness game = toTitleMenu(null);
		// No pad is connected yet, so the press must read as up and must not leave the title menu
		// within 30 frames.
		Input.pressKey(KeyCode.JoystickButton0);
		Assert.False(ControllerMapping.isKeyDown("buttonA"));
		game.runFrames(1);
		Input.releaseKey(KeyCode.JoystickButton0);
		game.runFrames(30);
		Assert.Equal("MainMenuState", game.currentStateName());

		// Naming a joystick counts as connecting a pad: one frame later a 28_PAD event carries its
		// name, and button 0 now reads as buttonA.
		Input.setJoystickNames("Gamepad");
		game.runFrames(1);
		MSDK.s_report = null;
		Assert.Contains(sdk, l => l.StartsWith("event 28_PAD {") && l.Contains("Gamepad"));
		Input.pressKey(KeyCode.JoystickButton0);
		Assert.True(ControllerMapping.isKeyDown("buttonA"));
		game.runFrames(1);
		Input.releaseKey(KeyCode.JoystickButton0);
		Assert.True(game.runUntil("SolarSystemsState", 60));
	}

	[Fact]
	public void LayoutWithClosingTagsLoadsAndADpadAxisPressActsOnceUntilReleased()
	{
		toTitleMenu(null);
		ControllerMapping.loadControllerMappings("ClosingTags");
		// In the loaded layout, right from m_a leads to m_b and left from m_b leads back to m_a.
		Assert.Equal("m_b", ControllerMapping.getID("ClosingTags", "m_a", "right"));
		Assert.Equal("m_a", ControllerMapping.getID("ClosingTags", "m_b", "left"));

		Input.setAxis("DPadHorizontal", -1f);
		// A held axis reports the press once; a second query while still held is false, and only
		// after the axis returns to 0 can it fire again.
		Assert.True(ControllerMapping.isKeyDown(ControllerMapping.DPAD_LEFT, false));
		Assert.False(ControllerMapping.isKeyDown(ControllerMapping.DPAD_LEFT, false));
		Input.setAxis("DPadHorizontal", 0f);
		Assert.False(ControllerMapping.isKeyDown(ControllerMapping.DPAD_LEFT, false));
		Input.setAxis("DPadHorizontal", -1f);
		Assert.True(ControllerMapping.isKeyDown(ControllerMapping.DPAD_LEFT, false));
		// Axis released so no held value is left for later tests.
		Input.setAxis("DPadHorizontal", 0f);
	}

	[Fact]
	public void MenuLevelAndShopTimesOfASessionAddUpToTheTimePlayed()
	{
		GameHarness game = toTitleMenu(null);
		PlayerLoop.sendToAll("OnApplicationPause", false);
		game.runFrames(1);
		// Each 100 ms sleep falls in one area: menu here and at the mission select, shop, then
		// level, giving the lower bounds of 0.2, 0.1 and 0.1 seconds checked below.
		Thread.Sleep(100);
		game.tap(100, 68);
		Assert.True(game.runUntil("MenuGearState", 90));
		Thread.Sleep(100);
		game.key(KeyCode.Escape);
		Assert.True(game.runUntil("MainMenuState", 90));
		Main.selectedSolarSystem = 0;
		Main.selectedMission = 0;
		Main.m_sceneManager.changeScene(Main.m_gameScene);
		Assert.True(game.runUntil("IntroState", 10));
		game.tap(480, 320);
		Assert.True(game.runUntil("GameState", 10));
		Thread.Sleep(100);
		game.tap(840, 120);
		Assert.True(game.runUntil("SummaryState", 600));
		game.runFrames(30);
		game.tap(10, 590);
		Assert.True(game.runUntil("MenuMissionsSelectState", 30));
		Thread.Sleep(100);
		PlayerLoop.sendToAll("OnApplicationQuit");
		Assert.True(MSDKTracking.menuTime.TotalSeconds >= 0.2 && MSDKTracking.shopTime.TotalSeconds >= 0.1 && MSDKTracking.levelsTime.TotalSeconds >= 0.1);
		// The three area times must sum to the session playtime within one frame at 30 fps, i.e.
		// within ±1/30 s.
		Assert.InRange((MSDKTracking.calculateTotalPlayedTime() - MSDKTracking.SessionPlaytime).TotalSeconds, -1 / 30.0, 1 / 30.0);
	}
}
