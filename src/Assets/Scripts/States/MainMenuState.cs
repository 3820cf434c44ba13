/*
 * Runs the title screen. enter builds the logo and eight menu buttons, execute routes each frame's
 * touch or controller choice to a state change or a settings toggle, and exit destroys everything.
 * Controller navigation keeps the selected button as a name string in ControllerMapping, and
 * getMenuButton maps those names to the fields, so the names in the mapping data must match the
 * switch. While a popup is on screen the state does nothing, and at most one action runs per
 * frame, in the order of the else-if chain.
 */
using UnityEngine;

public class MainMenuState : State
{
	private MenuScene m_scene;

	private int m_logoSpriteId = -1;

	private MenuButton m_playButton;
	private MenuButton m_shopButton;
	private MenuButton m_creditsButton;
	private MenuButton m_controllerHelpButton;
	private MenuButton m_aboutButton;
	private MenuButton m_helpButton;
	private MenuButton m_musicButton;
	private MenuButton m_soundButton;

	private int m_musicOffId = -1;
	private int m_soundOffId = -1;

	/// <summary>
	/// The key used to look up this screen's controller mappings and its default button.
	/// </summary>
	private static string controllerStateName = "MainMenuState";

	public MainMenuState()
	{
	}

	public override void enter(IStatedObject _parent)
	{
		ControllerMapping.loadControllerMappings(controllerStateName);
		// Shortcut sprites from the previous screen are cleared before this screen's buttons are
		// created.
		Main.m_shortCutSpriteEngine.clear();
		ControllerMapping.selectedButton = ControllerMapping.getDefaultButton(controllerStateName);
		ControllerMapping.isControllerBackKeyPressed = false;
		m_scene = Main.m_menuScene;
		m_scene.m_titleScreenFlyingRabbid.show();

		float gs = Main.m_globalSizeScale;
		float left = -Screen.width * 0.5f;
		float right = Screen.width * 0.5f;
		// Positions are relative to the screen centre; the bottom row sits 34 scaled units above
		// the bottom edge.
		float bottom = -Screen.height * 0.5f + 34 * gs;

		// French and Chinese each have their own logo frame; every other language uses the default
		// one.
		SpriteFrame logo = SpriteFrame.TS_LOGO;
		if (Strings.currentLanguage == Language.Fr)
		{
			logo = SpriteFrame.TS_LOGO_FR;
		}
		else if (Strings.currentLanguage == Language.CHI)
		{
			logo = SpriteFrame.TS_LOGO_CH;
		}
		m_logoSpriteId = m_scene.m_titleScreenSpriteEngine.addSprite(new Vector2(0, 90 * gs), FrameData.get(logo));
		m_scene.m_titleScreenSpriteEngine.setSpriteScale(m_logoSpriteId, gs);

		m_playButton = new MenuButton(FrameData.get(SpriteFrame.MENU1_PLAY_BUTTON), new Vector2(0, -30 * gs), 0.75f, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, FAlign.CENTER, FAlign.CENTER, false);
		m_playButton.addText(Strings.get(StringID.PLAY), Vector2.zero, 0.8f * gs, m_scene.m_fontEngineSmall);

		// About and help use the shop sprite engine, and the bottom-row icons use the title screen
		// engine, so the buttons are spread across several sprite engines.
		m_aboutButton = new MenuButton(FrameData.get(SpriteFrame.SHOP_CATEGORY_BUTTON_YELLOW), new Vector2(-70 * gs, -90 * gs), 0.5f, m_scene.m_uiEntityEngine, m_scene.m_shopSpriteEngine, FAlign.CENTER, FAlign.CENTER, false);
		m_aboutButton.addText(Strings.get(StringID.ABOUT_BUTTON), Vector2.zero, 0.6f * gs, m_scene.m_fontEngineSmall);

		m_helpButton = new MenuButton(FrameData.get(SpriteFrame.SHOP_CATEGORY_BUTTON_YELLOW), new Vector2(70 * gs, -90 * gs), 0.5f, m_scene.m_uiEntityEngine, m_scene.m_shopSpriteEngine, FAlign.CENTER, FAlign.CENTER, false);
		m_helpButton.addText(Strings.get(StringID.HELP_BUTTON), Vector2.zero, 0.6f * gs, m_scene.m_fontEngineSmall);

		// On a screen 960 pixels wide with scale 1, left is -480, which places shop, credits and
		// controller help at x -430, -370 and -320.
		m_shopButton = new MenuButton(FrameData.get(SpriteFrame.MENU1_SHOP_BUTTON), new Vector2(left + 50 * gs, bottom), 0.5f, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, FAlign.CENTER, FAlign.CENTER, false);
		m_creditsButton = new MenuButton(FrameData.get(SpriteFrame.TS_INFO), new Vector2(left + 110 * gs, bottom), 0.5f, m_scene.m_uiEntityEngine, m_scene.m_titleScreenSpriteEngine, FAlign.CENTER, FAlign.CENTER, false);
		m_controllerHelpButton = new MenuButton(FrameData.get(SpriteFrame.TS_CONTR_HELP), new Vector2(left + 160 * gs, bottom), 0.5f, m_scene.m_uiEntityEngine, m_scene.m_titleScreenSpriteEngine, FAlign.CENTER, FAlign.CENTER, false);

		m_musicButton = new MenuButton(FrameData.get(SpriteFrame.TS_SOUND), new Vector2(right - 110 * gs, bottom), 0.5f, m_scene.m_uiEntityEngine, m_scene.m_titleScreenSpriteEngine, FAlign.CENTER, FAlign.CENTER, false);
		// Order 1 draws the OFF overlay above the switch icon; updateSwitches toggles its
		// visibility.
		m_musicOffId = m_musicButton.addImage(FrameData.get(SpriteFrame.TS_OFF), Vector2.zero, 1f, 1);
		m_soundButton = new MenuButton(FrameData.get(SpriteFrame.TS_SFX), new Vector2(right - 50 * gs, bottom), 0.5f, m_scene.m_uiEntityEngine, m_scene.m_titleScreenSpriteEngine, FAlign.CENTER, FAlign.CENTER, false);
		m_soundOffId = m_soundButton.addImage(FrameData.get(SpriteFrame.TS_OFF), Vector2.zero, 1f, 1);
		updateSwitches();
	}

	private void updateSwitches()
	{
		// Each overlay is visible while its preference is off.
		m_scene.m_titleScreenSpriteEngine.setSpriteVisibility(m_musicOffId, !Options.pref_musicOn);
		m_scene.m_titleScreenSpriteEngine.setSpriteVisibility(m_soundOffId, !Options.pref_soundsOn);
	}

	private MenuButton handleController()
	{
		// Only one direction is handled per call, checked in the order up, down, right, left.
		if (ControllerMapping.isKeyDown("dpad_up", true))
		{
			handleKey("up");
		}
		else if (ControllerMapping.isKeyDown("dpad_down", true))
		{
			handleKey("down");
		}
		else if (ControllerMapping.isKeyDown("dpad_right", true))
		{
			handleKey("right");
		}
		else if (ControllerMapping.isKeyDown("dpad_left", true))
		{
			handleKey("left");
		}

		// Confirm activates the currently selected button, and execute compares the returned
		// button just like a released one.
		if (ControllerMapping.isKeyDown("buttonA", true))
		{
			MenuButton mb = getMenuButton(ControllerMapping.selectedButton);
			mb.playSound(true);
			ControllerMapping.resetInput = true;
			return mb;
		}
		return null;
	}

	private void handleKey(string direction)
	{
		// getID returns an empty string when no button lies in that direction, which leaves the
		// selection and scales unchanged.
		string nextButton = ControllerMapping.getID(controllerStateName, ControllerMapping.selectedButton, direction);
		if (nextButton != string.Empty)
		{
			Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_UPGRADE_1), 1, false);
			MenuButton mb = getMenuButton(nextButton);
			// The new button grows to 1.2 times its base scale and the old one returns to m_scale.
			// selectedButton still holds the old name until the last step, which is how the old
			// button is found.
			mb.setScale(mb.m_scale * 1.2f);
			mb.setHighlightedBackground(true);
			mb = getMenuButton(ControllerMapping.selectedButton);
			mb.setScale(mb.m_scale);
			mb.setHighlightedBackground(false);
			ControllerMapping.selectedButton = nextButton;
		}
		// Set whether or not a neighbour was found.
		ControllerMapping.resetInput = true;
	}

	private MenuButton getMenuButton(string buttonName)
	{
		// Names must match exactly; an unknown name yields null.
		switch (buttonName)
		{
			case "m_playButton":
				return m_playButton;
			case "m_shopButton":
				return m_shopButton;
			case "m_creditsButton":
				return m_creditsButton;
			case "m_controllerHelpButton":
				return m_controllerHelpButton;
			case "m_aboutButton":
				return m_aboutButton;
			case "m_helpButton":
				return m_helpButton;
			case "m_musicButton":
				return m_musicButton;
			case "m_soundButton":
				return m_soundButton;
			default:
				return null;
		}
	}

	public override void execute()
	{
		// While any popup is shown, all input, including back, is ignored.
		if (UiNotifications.popupOnScreen)
		{
			return;
		}
		MenuButton padButton = handleController();

		if (Main.BACK_KEY_PRESSED || ControllerMapping.isKeyDown("buttonB", true))
		{
			Main.BACK_KEY_PRESSED = false;
			ControllerMapping.isControllerBackKeyPressed = false;
			UiNotifications.nextPopupTimer = 0;
			// The callback quits only when called after display and only when the second button,
			// labelled Quit, was clicked.
			UiNotifications.addPopupNotification(PopupType.ExitConfirmation, null, Strings.get(StringID.EXIT_CONFIRMATION_TEXT), Strings.get(StringID.P_CANCEL), Strings.get(StringID.QUIT), PopupAction.None, false, null, null, delegate(bool p_beforeDisplay)
			{
				if (!p_beforeDisplay && UiNotifications.ClickedButton2)
				{
					Application.Quit();
				}
			}, -1, -1, -1, -1);
		}
		else if (m_playButton.wasReleased || padButton == m_playButton)
		{
			m_scene.m_stateMachine.changeState(m_scene.state_solarSystemSelect);
		}
		else if (m_shopButton.wasReleased || padButton == m_shopButton)
		{
			m_scene.m_stateMachine.changeState(m_scene.state_menuGear);
		}
		else if (m_creditsButton.wasReleased || padButton == m_creditsButton)
		{
			m_scene.m_stateMachine.changeState(m_scene.state_info);
		}
		else if (m_controllerHelpButton.wasReleased || padButton == m_controllerHelpButton)
		{
			m_scene.m_stateMachine.changeState(m_scene.state_controllerHelp);
		}
		else if (m_aboutButton.wasReleased || padButton == m_aboutButton)
		{
			m_scene.m_stateMachine.changeState(m_scene.state_aboutAndHelp);
		}
		else if (m_helpButton.wasReleased || padButton == m_helpButton)
		{
			m_scene.m_stateMachine.changeState(m_scene.state_helpContent);
		}
		else if (m_musicButton.wasReleased || padButton == m_musicButton)
		{
			// The settings toggles save options at once and refresh the OFF overlays without
			// leaving the screen.
			Main.toggleMusic(false);
			Options.save();
			updateSwitches();
		}
		else if (m_soundButton.wasReleased || padButton == m_soundButton)
		{
			Main.toggleSounds();
			Options.save();
			updateSwitches();
		}
	}

	public override void exit()
	{
		m_scene.m_titleScreenSpriteEngine.removeSprite(m_logoSpriteId);
		// Every button is destroyed because enter creates fresh ones each time the state is
		// entered.
		m_playButton.destroy();
		m_shopButton.destroy();
		m_creditsButton.destroy();
		m_controllerHelpButton.destroy();
		m_aboutButton.destroy();
		m_helpButton.destroy();
		m_musicButton.destroy();
		m_soundButton.destroy();
		ControllerMapping.resetInput = true;
		FTouchManager.flushTouches();
	}
}
