/*
 * Drives the title menu through GameHarness with taps and keys at fixed screen coordinates. It
 * checks which menu state becomes current, how popups open and report their answer, and that the
 * music switch survives a quit and restart through the preferences file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Waits for the splash, taps the screen centre to leave it, then waits for the main menu.
	/// </summary>
	private static GameHarness startAtTitle(string prefsFile = null)
	{
		GameHarness game = new GameHarness(prefsFile);
		Assert.True(game.runUntil("SplashState", 60));
		game.tap(480, 320);
		Assert.True(game.runUntil("MainMenuState", 120));
		return game;
	}

	private static void touch(GameHarness game, float x, float y, TouchPhase phase)
	{
		Input.setTouch(0, new Vector2(x, y), phase);
		game.runFrames(1);
	}

	[Fact]
	public void MusicSwitchIsKeptAfterExitConfirmedAndRestart()
	{
		// The second startAtTitle reuses this preferences file, which is how the test acts out a
		// restart.
		string prefs = Path.GetTempFileName();
		GameHarness game = startAtTitle(prefs);
		Assert.True(Options.pref_musicOn);
		game.tap(740, 68);
		game.runFrames(2);
		Assert.False(Options.pref_musicOn);
		Assert.Equal(0, PlayerPrefs.GetInt("pref_musicOn", 1));

		// Escape raises the exit confirmation, and tapping (640, 240) confirms it.
		game.key(KeyCode.Escape);
		game.runFrames(2);
		Assert.Equal(PopupType.ExitConfirmation, UiNotifications.popupType);
		Assert.True(UiNotifications.popupOnScreen);
		game.tap(640, 240);
		game.runFrames(2);
		Assert.True(Application.isQuitting);
		// The quit message and Save write the preferences out before the file is opened again.
		PlayerLoop.sendToAll("OnApplicationQuit");
		PlayerPrefs.Save();

		// This is set back to true so that only the saved preference can make it false after the
		// restart.
		Options.pref_musicOn = true;
		startAtTitle(prefs);
		Assert.False(Options.pref_musicOn);
	}

	[Theory]
	[InlineData(220, 68, "InfoState")]
	[InlineData(320, 68, "MenuControllerHelpState")]
	[InlineData(340, 140, "AboutAndHelpState")]
	[InlineData(620, 140, "HelpContentState")]
	public void TitleButtonOpensScreenAndBackReturns(float x, float y, string state)
	{
		GameHarness game = startAtTitle();
		game.tap(x, y);
		Assert.True(game.runUntil(state, 30));
		game.runFrames(5);
		// (60, 580) is the back button on each of these screens.
		game.tap(60, 580);
		Assert.True(game.runUntil("MainMenuState", 30));
	}

	[Fact]
	public void ButtonReleasesOnlyWhenFingerLiftsInside()
	{
		GameHarness game = startAtTitle();
		// Lifting outside, or moving outside and lifting there, must not press the button; moving
		// back inside before lifting must.
		touch(game, 620, 140, TouchPhase.Began);
		touch(game, 900, 400, TouchPhase.Ended);
		touch(game, 620, 140, TouchPhase.Began);
		touch(game, 900, 400, TouchPhase.Moved);
		touch(game, 900, 400, TouchPhase.Ended);
		game.runFrames(5);
		Assert.Equal("MainMenuState", game.currentStateName());

		touch(game, 620, 140, TouchPhase.Began);
		touch(game, 900, 400, TouchPhase.Moved);
		touch(game, 625, 145, TouchPhase.Moved);
		touch(game, 625, 145, TouchPhase.Ended);
		Assert.True(game.runUntil("HelpContentState", 10));
	}

	[Fact]
	public void InactiveOrHiddenButtonNeverReleases()
	{
		GameHarness game = startAtTitle();
		game.tap(100, 68);
		Assert.True(game.runUntil("MenuGearState", 30));
		MenuButton back = GearShop.m_headerBar.m_backButton;

		// Inactive alone and hidden alone must each block the press; back works again only once
		// both are restored.
		back.setActive(false);
		game.tap(60, 580);
		game.runFrames(5);
		Assert.Equal("MenuGearState", game.currentStateName());

		back.setActive(true);
		back.setVisibility(false);
		game.tap(60, 580);
		game.runFrames(5);
		Assert.Equal("MenuGearState", game.currentStateName());

		back.setVisibility(true);
		game.tap(60, 580);
		Assert.True(game.runUntil("MainMenuState", 10));
	}

	[Fact]
	public void QuestionPopupReportsPressedButtonAndCallsBackBeforeAndAfter()
	{
		GameHarness game = startAtTitle();
		List<string> calls = new List<string>();
		Popup.CallbackDelegate callback = delegate(bool before)
		{
			calls.Add(before ? "before" : "after " + UiNotifications.ClickedButton2);
		};

		// With these trailing four arguments, the second button is expected under (620, 140). The
		// callback runs with true when the popup shows and with false after it closes.
		UiNotifications.addPopupNotification(PopupType.Question, null, "Q", "No", "Yes", PopupAction.None, false, null, null, callback, -20, -60, 100, 100);
		game.runFrames(2);
		Assert.True(UiNotifications.popupOnScreen);
		Assert.Equal(new[] { "before" }, calls);
		game.tap(620, 140);
		game.runFrames(5);
		Assert.False(UiNotifications.popupOnScreen);
		Assert.Equal(new[] { "before", "after True" }, calls);
		Assert.Equal("MainMenuState", game.currentStateName());

		calls.Clear();
		// With the default layout, (320, 240) hits the first button, so ClickedButton2 reads
		// false.
		UiNotifications.addPopupNotification(PopupType.Question, null, "Q", "No", "Yes", PopupAction.None, false, null, null, callback);
		game.runFrames(2);
		game.tap(320, 240);
		game.runFrames(2);
		Assert.Equal(new[] { "before", "after False" }, calls);
		Assert.True(UiNotifications.ClickedButton1);
	}

	[Fact]
	public void NextPopupTimerDelaysPopup()
	{
		GameHarness game = startAtTitle();
		// With a delay of 30, five frames are too early and 35 are enough.
		UiNotifications.nextPopupTimer = 30;
		UiNotifications.addPopupNotification(PopupType.Alert, null, "A", "OK");
		game.runFrames(5);
		Assert.False(UiNotifications.popupOnScreen);
		game.runFrames(30);
		Assert.True(UiNotifications.popupOnScreen);
		game.tap(480, 240);
		game.runFrames(2);
		Assert.False(UiNotifications.popupOnScreen);
	}
}
