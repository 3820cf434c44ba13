/*
 * Runs the in-game pause screen. enter shows a title and five boxed buttons and adds elapsed
 * mission time to the tracking totals, execute handles one button per frame, and exit removes
 * everything. Resume returns to gameplay, retry restarts the scene first, and exit leaves for the
 * menu scene. The music and sound buttons toggle their settings and show the highlighted frame
 * while a setting is off.
 */
using UnityEngine;

public class PauseState : State
{
	private GameScene m_scene;
	private int m_titleId = -1;
	private MenuButton m_resumeButton;
	private MenuButton m_retryButton;
	private MenuButton m_exitButton;
	private MenuButton m_musicButton;
	private MenuButton m_soundButton;

	private MenuButton createButton(SpriteFrame p_icon, Vector2 p_pos, string p_text)
	{
		// Every pause button shares one box frame and uses the highlighted frame as its pressed
		// frame, with its icon drawn on top.
		MenuButton button = new MenuButton(FrameData.get(SpriteFrame.PAUSE_BOX), p_pos, 0.5f, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine);
		button.setPressedFrame(FrameData.get(SpriteFrame.PAUSE_BUTTON_HIGHLIGHTED));
		button.addImage(FrameData.get(p_icon), Vector2.zero);
		// The label sits 25 scaled units below the button centre; buttons without text show only
		// the icon.
		if (p_text != null)
			button.addText(p_text, new Vector2(0f, -25f * Main.m_globalSizeScale), 0.4f * Main.m_globalSizeScale, m_scene.m_fontEngineSmall);
		return button;
	}

	public override void enter(IStatedObject _parent)
	{
		m_scene = Main.m_gameScene;
		float gs = Main.m_globalSizeScale;

		m_titleId = m_scene.m_fontEngineBig.createString(Strings.get(StringID.PAUSED), new Vector2(0f, 110f * gs), 0.6f * gs, FAlign.CENTER, FAlign.CENTER);
		m_resumeButton = createButton(SpriteFrame.PAUSE_RESUME_ICON, new Vector2(0f, 50f * gs), Strings.get(StringID.RESUME));
		m_retryButton = createButton(SpriteFrame.SYMBOL_RETRY, new Vector2(0f, 0f), null);
		m_exitButton = createButton(SpriteFrame.PAUSE_BACK_ICON, new Vector2(0f, -50f * gs), Strings.get(StringID.EXIT));
		m_musicButton = createButton(SpriteFrame.BUTTON_ICON_MUSIC, new Vector2(-60f * gs, -110f * gs), null);
		m_soundButton = createButton(SpriteFrame.PAUSE_OTPIONS_SFX, new Vector2(60f * gs, -110f * gs), null);
		// Highlighted means off, which reuses the pressed look.
		m_musicButton.setHighlightedBackground(!Options.pref_musicOn);
		m_soundButton.setHighlightedBackground(!Options.pref_soundsOn);

		Main.timeDifference = MSDKTracking.calculateMissionTime();
		MSDKTracking.MissionTime += Main.timeDifference;
		MSDKTracking.levelsTime += Main.timeDifference;
		MSDKTracking.totalLevelsTime += Main.timeDifference;
	}

	public override void execute()
	{
		// A popup blocks input unless its type is TextWhileActionNotCompleted.
		if (UiNotifications.popupOnScreen && UiNotifications.popupType != PopupType.TextWhileActionNotCompleted)
			return;

		// The back key, controller B and the pause button all act like the resume button.
		if (m_resumeButton.wasReleased || Main.BACK_KEY_PRESSED || ControllerMapping.isKeyDown("buttonB", true) || ControllerMapping.isKeyDown("buttonPause", true))
		{
			Main.BACK_KEY_PRESSED = false;
			m_scene.m_stateMachine.changeState(m_scene.state_game);
		}
		else if (m_retryButton.wasReleased)
		{
			UiNotifications.OnActionCompleted(PopupAction.RefillFuel);
			MSDKTracking.TryID++;
			MSDKTracking.isMissionRetried = true;
			// The scene is restarted before the state change, so gameplay re-enters on a fresh
			// level.
			m_scene.restart();
			m_scene.m_stateMachine.changeState(m_scene.state_game);
		}
		else if (m_exitButton.wasReleased)
		{
			UiNotifications.OnActionCompleted(PopupAction.LaunchFlyingRabbit);
			UiNotifications.OnActionCompleted(PopupAction.RefillFuel);
			MSDKTracking.logEvent_LEVEL_STOP();
			MSDKTracking.resetLevelStop();
			// The try counter resets to 1 when leaving, while retry increments it.
			MSDKTracking.TryID = 1;
			Main.cameFromGameScene = true;
			Main.m_sceneManager.changeScene(Main.m_menuScene);
		}
		else if (m_musicButton.wasReleased)
		{
			Main.toggleMusic(true);
			// Unlike the main menu, the toggles here do not call Options.save.
			m_musicButton.setHighlightedBackground(!Options.pref_musicOn);
		}
		else if (m_soundButton.wasReleased)
		{
			Main.toggleSounds();
			m_soundButton.setHighlightedBackground(!Options.pref_soundsOn);
		}
	}

	public override void exit()
	{
		m_scene.m_fontEngineBig.removeStringWithAnchor(m_titleId);
		m_resumeButton.destroy();
		m_retryButton.destroy();
		m_exitButton.destroy();
		m_musicButton.destroy();
		m_soundButton.destroy();
		// Music volume is set back to Config.musicMaxVol on every exit from pause.
		AudioStorage.setMusicVolume(Config.musicMaxVol);
		// Stores the current time as firstTimeMissionStart when leaving pause.
		MSDKTracking.firstTimeMissionStart = System.DateTime.Now;
		FTouchManager.flushTouches();
	}
}
