/*
 * Runs a FIFO queue of modal popups: text with one or two buttons, text that stays up until a game
 * action happens, and full-screen greeting images. The add methods only enqueue. Each updateLogic
 * call either counts down nextPopupTimer and then shows the next queued popup, or checks whether
 * the popup on screen should close. showPopup builds the box, text lines and buttons, and
 * closePopup tears them all down. Both steps invoke the popup's callback, with true on show and
 * false on close. initAndLoadResources and setEntityEngine must run before a popup is shown,
 * because the sprites, fonts and buttons use the engines they store.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UiNotifications
{
	/// <summary>
	/// Frames to wait, while no popup is visible, before the next queued popup is shown. Each idle
	/// updateLogic call with a non-empty queue decrements it.
	/// </summary>
	public static int nextPopupTimer = 0;
	public static bool popupOnScreen = false;
	public static PopupType popupType;
	/// <summary>
	/// Written by closePopup to report which button dismissed the last popup. A back key or B press
	/// counts as button 1, and an action-completed close sets both to false.
	/// </summary>
	public static bool ClickedButton1 = false;
	public static bool ClickedButton2 = false;

	/// <summary>
	/// Baselines for the UpgradeBat, BuyBoost and BuyBlackHole actions: the action counts as done
	/// once the live stat exceeds them. This class never assigns them.
	/// </summary>
	public static int s_oldPowerLevel;
	public static int s_oldBoostCount;
	public static int s_oldBlackHoleCount;

	private static List<Popup> s_popups = new List<Popup>();
	private static Popup s_popup;
	private static bool s_actionCompleted;

	private static FEntityEngine s_entityEngine;
	private static FSpriteEngine s_spriteEngine;
	private static FSpriteEngine s_imageSpriteEngine;
	private static FFontEngine s_fontEngine;

	/// <summary>
	/// Holds -1 whenever no text popup box exists.
	/// </summary>
	private static int s_boxSpriteId = -1;
	private static List<int> s_textIds = new List<int>();
	private static MenuButton s_button1;
	private static MenuButton s_button2;

	public static void initAndLoadResources()
	{
		s_spriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.MenuSheetMaterial, Main.m_uiCam, 8, 50, 1024, 1024, false, true, new Vector3(0, 0, -2));
		s_fontEngine = new FFontEngine(ResourcesDataBank.Instance.BillyFontMaterial, 800, Main.m_uiCam, 8, false, new FCrop(0, 0, 0, 0), ResourcesDataBank.Instance.BillyFontProperties);
		s_fontEngine.m_charSpacingScale = 1.0f;
		s_fontEngine.setGlobalScale(0.6f);
	}

	public static void setEntityEngine(FEntityEngine entityEngine)
	{
		s_entityEngine = entityEngine;
	}

	/// <summary>
	/// leftButtonTitle is stored as the popup title. A title of "Disable" greys out the second
	/// button of a two-button popup. A boxWidth of zero or less means the default box layout is
	/// used.
	/// </summary>
	public static void addPopupNotification(PopupType type, string leftButtonTitle, string text, string button1Text, string button2Text = null, PopupAction action = PopupAction.None, bool pauseGameWhileDisplayed = false, List<int> pulseEntityIds = null, List<FEntityEngine> pulseEntityEngines = null, Popup.CallbackDelegate callback = null, float boxPositionX = -1f, float boxPositionY = -1f, float boxWidth = -1f, float boxHeight = -1f)
	{
		Popup popup = new Popup();
		popup.type = type;
		popup.title = leftButtonTitle;
		popup.text = text;
		popup.button1Text = button1Text;
		popup.button2Text = button2Text;
		popup.m_action = action;
		popup.m_pauseGameWhileDisplayed = pauseGameWhileDisplayed;
		popup.m_callback = callback;
		popup.m_boxPositionX = boxPositionX;
		popup.m_boxPositionY = boxPositionY;
		popup.m_boxWidth = boxWidth;
		popup.m_boxHeight = boxHeight;
		s_popups.Add(popup);
	}

	public static void AddTextUntilActionCompleted(string text, PopupAction action, bool pauseGameWhileDisplayed, List<int> pulseEntityIds, List<FEntityEngine> pulseEntityEngines, Popup.CallbackDelegate callback, float boxPositionX, float boxPositionY, float boxWidth, float boxHeight)
	{
		addPopupNotification(PopupType.TextWhileActionNotCompleted, null, text, null, null, action, pauseGameWhileDisplayed, pulseEntityIds, pulseEntityEngines, callback, boxPositionX, boxPositionY, boxWidth, boxHeight);
	}

	public static void addGreeting(string imagePath)
	{
		Popup popup = new Popup();
		popup.type = PopupType.GreetingImage;
		popup.imageFilename = imagePath;
		s_popups.Add(popup);
	}

	/// <summary>
	/// Only records completion when the popup on screen is an action popup waiting for this exact
	/// action. Calls made while the popup is still queued are lost, because showPopup clears the
	/// flag.
	/// </summary>
	public static void OnActionCompleted(PopupAction action)
	{
		if (popupOnScreen && popupType == PopupType.TextWhileActionNotCompleted && s_popup.m_action == action)
		{
			s_actionCompleted = true;
		}
	}

	/// <summary>
	/// Touch and the three shop/upgrade actions are polled live each frame. Any other action relies
	/// on the flag that OnActionCompleted sets.
	/// </summary>
	private static bool isActionCompleted()
	{
		switch (s_popup.m_action)
		{
			case PopupAction.Touch:
				return FTouchManager.getFirstTouchId(TouchPhase.Began) >= 0 || ControllerMapping.isKeyDown("buttonA", true);
			case PopupAction.UpgradeBat:
				return Options.stat_powerLevel > s_oldPowerLevel;
			case PopupAction.BuyBoost:
				return Options.tracking_shop_boughtBoostCount > s_oldBoostCount;
			case PopupAction.BuyBlackHole:
				return Options.tracking_shop_boughtBlackHoleCount > s_oldBlackHoleCount;
		}
		return s_actionCompleted;
	}

	public static bool isPausingGame()
	{
		return popupOnScreen && s_popup.m_pauseGameWhileDisplayed;
	}

	public static void updateLogic()
	{
		if (!popupOnScreen)
		{
			if (s_popups.Count == 0)
			{
				return;
			}
			// The timer is only consumed while something is queued, so an empty queue leaves it
			// unchanged.
			if (nextPopupTimer > 0)
			{
				nextPopupTimer--;
				return;
			}
			Popup popup = s_popups[0];
			s_popups.RemoveAt(0);
			showPopup(popup);
			return;
		}

		// Exactly one popup is visible at a time, and later entries wait in s_popups until it
		// closes.
		switch (popupType)
		{
			case PopupType.TextWhileActionNotCompleted:
				if (isActionCompleted())
				{
					closePopup(false, false);
				}
				break;
			case PopupType.GreetingImage:
				// The greeting button covers the whole screen, so any tap closes it. Controller A
				// and the back key also close it.
				if (s_button1.wasReleased || ControllerMapping.isKeyDown("buttonA", true) || Main.BACK_KEY_PRESSED)
				{
					// The back key flag is cleared so the same press does not also reach other
					// screens.
					Main.BACK_KEY_PRESSED = false;
					closePopup(true, false);
				}
				break;
			default:
				// Button 2 is checked first, so with two active buttons controller A confirms
				// button 2. If button 2 exists but is inactive, A does nothing. B and back always
				// count as button 1 (cancel).
				if (s_button2 != null && (s_button2.wasReleased || (s_button2.active && ControllerMapping.isKeyDown("buttonA", true))))
				{
					closePopup(false, true);
				}
				else if (s_button1.wasReleased || (s_button2 == null && ControllerMapping.isKeyDown("buttonA", true)) || ControllerMapping.isKeyDown("buttonB", true) || Main.BACK_KEY_PRESSED)
				{
					Main.BACK_KEY_PRESSED = false;
					closePopup(true, false);
				}
				break;
		}
	}

	public static void updateVisuals()
	{
		s_spriteEngine.update();
		s_fontEngine.update();
		if (s_imageSpriteEngine != null)
		{
			s_imageSpriteEngine.update();
		}
	}

	private static bool hasTwoButtons(PopupType type)
	{
		return type == PopupType.Question || type == PopupType.ExitConfirmation || type == PopupType.RemindBlackHole || type == PopupType.MissionlUnlockWhen3Star;
	}

	private static void showPopup(Popup popup)
	{
		s_popup = popup;
		popupType = popup.type;
		popupOnScreen = true;
		ClickedButton1 = false;
		ClickedButton2 = false;
		s_actionCompleted = false;
		// Asks the controller mapping to discard input, so the press that led to the popup does
		// not immediately close it.
		ControllerMapping.resetInput = true;

		if (popup.m_callback != null)
		{
			// The callback gets true when the popup appears and false when it closes.
			popup.m_callback(true);
		}

		float gs = Main.m_globalSizeScale;

		if (popup.type == PopupType.GreetingImage)
		{
			FDebug.Log("Popup " + popup.type + ": " + popup.imageFilename);
			// Greeting images get their own sprite engine, built from a material loaded through
			// Resources by path. closePopup destroys that engine.
			s_imageSpriteEngine = new FSpriteEngine(Resources.Load(popup.imageFilename) as Material, Main.m_uiCam, 8, 2, 1024, 1024, false, true, new Vector3(0, 0, -3));
			// The button spans the full screen in unscaled units (Screen size divided by the
			// global scale) and shows nothing itself. It only catches the tap.
			s_button1 = new MenuButton(new FFrame(0, 0, Screen.width / gs, Screen.height / gs), Vector2.zero, 1f, s_entityEngine, s_imageSpriteEngine, FAlign.CENTER, FAlign.CENTER, true);
			return;
		}

		FDebug.Log("Popup " + popup.type + ": " + popup.text);

		Vector2 boxPos = new Vector2(0, 20 * gs);
		// A custom box is used only when a positive width is given, and then both the position and
		// the dimensions come from the popup.
		if (popup.m_boxWidth > 0)
		{
			boxPos = new Vector2(popup.m_boxPositionX, popup.m_boxPositionY);
		}
		s_boxSpriteId = s_spriteEngine.addSprite(boxPos, FrameData.get(SpriteFrame.POPUP_BACKGROUND));
		if (popup.m_boxWidth > 0)
		{
			s_spriteEngine.setSpriteDimensions(s_boxSpriteId, popup.m_boxWidth, popup.m_boxHeight);
		}
		else
		{
			s_spriteEngine.setSpriteScale(s_boxSpriteId, 3 * gs);
		}

		string[] lines = popup.text.Split('\n');
		Vector2 textPos = boxPos + new Vector2(0, (lines.Length - 1) * 8 * gs);
		if (popup.type != PopupType.TextWhileActionNotCompleted)
		{
			textPos.y += 20 * gs;
		}
		for (int i = 0; i < lines.Length; i++)
		{
			s_textIds.Add(s_fontEngine.createString(lines[i], textPos, 0.5f * gs, FAlign.CENTER, FAlign.CENTER));
			textPos.y -= 16 * gs;
		}

		// Action popups have no buttons and close only through isActionCompleted.
		if (popup.type == PopupType.TextWhileActionNotCompleted)
		{
			return;
		}

		string button1Text = popup.button1Text;
		// Two-button popups put orange button 1 on the left and green button 2 on the right, 80*gs
		// either side and 60*gs below the box. Empty texts default to the cancel and buy strings,
		// while a single button defaults to OK and is centred.
		if (hasTwoButtons(popup.type))
		{
			if (string.IsNullOrEmpty(button1Text))
			{
				button1Text = Strings.get(StringID.P_CANCEL);
			}
			string button2Text = popup.button2Text;
			if (string.IsNullOrEmpty(button2Text))
			{
				button2Text = Strings.get(StringID.P_BUY);
			}
			s_button1 = createButton(SpriteFrame.NOTIF_BOX_ORANGE_BUTTON, boxPos + new Vector2(-80 * gs, -60 * gs), button1Text);
			s_button2 = createButton(SpriteFrame.NOTIF_BOX_GREEN_BUTTON, boxPos + new Vector2(80 * gs, -60 * gs), button2Text);
			s_button2.setActive(popup.title != "Disable");
		}
		else
		{
			if (string.IsNullOrEmpty(button1Text))
			{
				button1Text = Strings.get(StringID.OK);
			}
			s_button1 = createButton(SpriteFrame.NOTIF_BOX_GREEN_BUTTON, boxPos + new Vector2(0, -60 * gs), button1Text);
		}
	}

	private static MenuButton createButton(SpriteFrame frame, Vector2 pos, string text)
	{
		MenuButton button = new MenuButton(FrameData.get(frame), pos, 0.5f, s_entityEngine, s_spriteEngine, FAlign.CENTER, FAlign.CENTER, false);
		button.addText(text, Vector2.zero, 0.5f * Main.m_globalSizeScale, s_fontEngine);
		return button;
	}

	private static void closePopup(bool clickedButton1, bool clickedButton2)
	{
		ClickedButton1 = clickedButton1;
		ClickedButton2 = clickedButton2;
		// Input is reset again on close so the dismissing press does not act on the screen
		// underneath.
		ControllerMapping.resetInput = true;

		if (s_button1 != null)
		{
			s_button1.destroy();
		}
		s_button1 = null;
		if (s_button2 != null)
		{
			s_button2.destroy();
		}
		s_button2 = null;
		for (int i = 0; i < s_textIds.Count; i++)
		{
			s_fontEngine.removeStringWithAnchor(s_textIds[i]);
		}
		s_textIds.Clear();
		s_spriteEngine.removeSprite(s_boxSpriteId);
		s_boxSpriteId = -1;
		if (s_imageSpriteEngine != null)
		{
			s_imageSpriteEngine.destroy();
		}
		s_imageSpriteEngine = null;

		popupOnScreen = false;

		// Confirming a RemindBlackHole popup buys a black hole right here: the configured price is
		// spent and the bought count is bumped before the callback runs.
		if (popupType == PopupType.RemindBlackHole && clickedButton2)
		{
			Options.SpendCoins(GameDataBank.Instance.ConsumableItemsConfiguration.GetConsumableItemConf(ConsumableItemId.BLACK_HOLE).Prize);
			Options.tracking_shop_boughtBlackHoleCount++;
		}

		if (s_popup.m_callback != null)
		{
			s_popup.m_callback(false);
		}
	}
}
