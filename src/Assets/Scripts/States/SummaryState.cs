/*
 * Runs the end-of-mission summary screen as a State: enter builds the UI for a win or a loss,
 * execute polls touch and controller input each frame, and exit tears everything down. On a win it
 * shows the rabbid, up to three stars, the coin reward, the timer and a next button, and with
 * three stars it writes unlock flags to PlayerPrefs. On a loss it shows the failed mission
 * description, an optional shop panel and, on some third consecutive failures, a black-hole
 * reminder popup. Controller selection is kept as a field-name string that getMenuButton resolves.
 * Popups hide parts of the summary in their before-display callback and rebuild them afterwards,
 * so -1 ids and null fields mark what does not currently exist.
 */
using UnityEngine;
	
public class SummaryState
	: State
{
	/// <summary>
	/// Taken from Main.m_gameScene on each enter; the button handlers in execute restart this scene
	/// or change its state machine.
	/// </summary>
	private GameScene m_scene;
	
	/// <summary>
	/// Set to the big font engine and used for the mission-complete and timer strings; the reward
	/// string goes through Main.m_fontEngineSmall instead.
	/// </summary>
	private FFontEngine m_fontEngine;
	/// <summary>
	/// The scene's UI engines; the exit button and reward sprites use these, while the reset and
	/// next buttons are drawn with m_uiSpriteEngine3.
	/// </summary>
	private FEntityEngine m_entityEngine;
	private FSpriteEngine m_spriteEngine;
	
	/// <summary>
	/// Created only on a loss while the in-game shop is active; m_shopButton lives inside it, and
	/// both are set and cleared together.
	/// </summary>
	private MenuPanelHoriz m_panel;
	private MenuButton m_throwAgainButton;
	private MenuButton m_shopButton;
	private MenuButton m_resetButton;
	private MenuButton m_nextButton;
	private MenuButton m_exitButton;
	private MenuButton m_shareButton;

	/// <summary>
	/// Sprite ids of the symbol images added on top of the reset and next buttons, ordered at 200
	/// so they draw above the button frame.
	/// </summary>
	private int m_resetButtonSymbol;
	private int m_nextButtonSymbol;
	
	/// <summary>
	/// Joined with subState to form the ControllerMapping key, for example "SummaryState_win" or
	/// "SummaryState_loose".
	/// </summary>
	private string stateName = "SummaryState_";
	private string subState;
	
	/// <summary>
	/// Not reset by enter, so on a reused instance it counts consecutive failures; a win, next,
	/// exit or accepting the black-hole retry sets it back to 0.
	/// </summary>
	private int m_failedCount;
	
	/// <summary>
	/// -1 means the sprite, string or entity has not been created; addRewardText creates on -1 and
	/// updates otherwise, and the cleanup paths reset these to -1 after removing them.
	/// </summary>
	private int m_coinSpriteId = -1;
	
	private int m_rewardTextId = -1;
	private int m_timerTextId = -1;
	private int m_rewardEntityId = -1;
	
	public MissionCompleteRabbid m_missionCompleteRabbid;
	/// <summary>
	/// Slot i holds the star numbered i+1; slots stay null on a loss and are nulled again when the
	/// stars are destroyed.
	/// </summary>
	private RabbidStar[] m_rabbidStars = new RabbidStar[3];

	/// <summary>
	/// Recreated each time a popup closes, because the popup callbacks destroy it before the popup
	/// is shown.
	/// </summary>
	private CoinCounter m_coinCounter;

	/// <summary>
	/// Does nothing; every field the screen needs is reset or built in enter, because the same
	/// instance can be entered again.
	/// </summary>
	public SummaryState()
	{
	}
	
	/// <summary>
	/// Builds the whole summary screen; execute relies on m_resetButton and m_exitButton being
	/// non-null, and on m_nextButton being set only after a win.
	/// </summary>
	public override void enter(IStatedObject _parent)
	{
		m_scene = Main.m_gameScene;
		
		// The sub-state picks the controller layout: "win" includes a next button, "loose" may
		// include a shop button.
		if (m_scene.m_lastMissionSucceeded)
		{
			subState = "win";
		}
		else
		{
			subState = "loose";
		}
		
		// Clean the shortcut sprite engine
		Main.m_shortCutSpriteEngine.clear();
		
		// Load the controller
		ControllerMapping.loadControllerMappings(stateName + subState);
		ControllerMapping.selectedButton = ControllerMapping.getDefaultButton(stateName+subState);
        // Mission time is measured here once per summary and added to both the per-level and total
        // accumulators; tryTime keeps growing and is folded into MissionTime further down.
        Main.timeDifference = MSDKTracking.calculateMissionTime();
		MSDKTracking.tryTime += MSDKTracking.calculateTryTime();
		MSDKTracking.levelsTime += Main.timeDifference;
        MSDKTracking.totalLevelsTime += Main.timeDifference;
		
		// Resetting the ids to -1 makes the first addRewardText call create a new entity, text and
		// coin sprite rather than update ones left over from an earlier entry.
		m_coinSpriteId = -1;
		
		m_rewardTextId = -1;
		m_timerTextId = -1;
		m_rewardEntityId = -1;
		
		Main.m_missionCompleteCam.gameObject.active = true;
		
		m_entityEngine = m_scene.m_uiEntityEngine;
		m_spriteEngine = m_scene.m_uiSpriteEngine;
		
		m_missionCompleteRabbid = null;
		
		m_fontEngine = Main.m_fontEngineBig;
		
		m_nextButton = null;
		
		// Clearing the star slots keeps CleanStateElements from destroying stars again if this
		// entry is a loss.
		for (int i = 0; i < 3; i++)
		{
			m_rabbidStars[i] = null;
		}
		
		AudioStorage.stopMusic();
		
		m_scene.GameChrono.hide();
		
		// --- EXIT BUTTON ---
		
		float scale = 0.5f*Main.m_globalSizeScale;
		
		// The exit button slides in from off the left edge. With m_globalSizeScale 1 and a screen
		// 1280 wide, scale is 0.5, so it tweens from x -690 to -640 + 0.05 times the frame width.
		FFrame frame = FrameData.get(SpriteFrame.PAUSE_BOX);
		
		Vector2 exitButtonFrom = new Vector2(-Screen.width*0.5f - 100.0f*scale, Screen.height*0.5f + -49*scale);
		Vector2 exitButtonTo = new Vector2(-Screen.width*0.5f + frame.width*0.1f*scale, exitButtonFrom.y);
		
		m_exitButton = new MenuButton(
			frame,
			exitButtonFrom,
		    0.5f,
		    m_entityEngine, m_spriteEngine,
		    FAlign.CENTER, FAlign.CENTER
		    ,false
		);
		
		// With a controller connected the pressed frame is the highlighted one, which shows the
		// current selection; otherwise pressing uses the same box frame.
		if (ControllerMapping.isControllerConnected())
			m_exitButton.setPressedFrame(FrameData.get(SpriteFrame.PAUSE_BUTTON_HIGHLIGHTED));
		else
		m_exitButton.setPressedFrame(FrameData.get(SpriteFrame.PAUSE_BOX));
		
		m_exitButton.setOrder(100);
		
		int backIconSpriteId = m_exitButton.addImage(FrameData.get(SpriteFrame.PAUSE_BACK_ICON), Vector2.zero);
		// Order 200 puts the back icon above the button frame, whose order is 100.
		m_spriteEngine.setSpriteOrder(backIconSpriteId, 200, false);
		
		m_exitButton.scaleTouchAreaBy(1.5f);
		
		// The last two arguments are 0.25 and 0.2; the panel-move sound below is played once, at
		// the same moment.
		m_exitButton.m_entityEngine.addEntityTween(m_exitButton.m_entityId, TweenProperty.position, TweenStyle.ease_in_out_back, exitButtonFrom, exitButtonTo, 0.25f, 0.2f);


		Main.m_soundEngine.playSound(AudioStorage.get(HSound.PANEL_MOVE), 1.0f,false);
		
		// --- RESET BUTTON ---
		
		frame = FrameData.get(SpriteFrame.MENU_BACK);
		// The frame and pressed frame chosen here are also used for the next button on a win, so
		// the flipX set below affects both buttons.
		FFrame pressedFrame = FrameData.get(SpriteFrame.MENU_BACK_PRESSED);// darker frame
		if(ControllerMapping.isControllerConnected())
			pressedFrame = FrameData.get(SpriteFrame.BUTTON_CONTAINER_HIGHLIGHTED);// darker frame

		frame.flipX = true;
		pressedFrame.flipX = true;
		
		// Top-right corner, mirroring the exit button; the next button uses the same x at the
		// bottom edge.
		Vector2 restart_button_pos = new Vector2(Screen.width*0.5f-frame.width*0.1f*scale,   Screen.height*0.5f-49*scale);
		
		m_resetButton = new MenuButton(
			frame,
			restart_button_pos,
		    0.5f,
		    m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine3,
		    FAlign.CENTER, FAlign.CENTER
			,false
		);
		
		m_resetButton.setPressedFrame(pressedFrame);
		
		FFrame r1ShortcutFrame = FrameData.get(SpriteFrame.CONTROLLER_BUTTON_R1_SHORT);
		// Places the R1 hint near the lower part of the button from its touch size, shifted left
		// by twice the hint width.
		Vector2 shortcutOffset = new Vector2(m_resetButton.touchSize.x / 16 - (r1ShortcutFrame.width * 2), 
						-(m_resetButton.touchSize.y / 2 - r1ShortcutFrame.height));
	
		
		m_resetButton.addControllerShortCut(r1ShortcutFrame, shortcutOffset, -1);
				
		// The retry symbol is flipped as well, which keeps it upright-looking against the flipped
		// frame.
		FFrame resetSymbolFrame = FrameData.get(SpriteFrame.SYMBOL_RETRY);
		resetSymbolFrame.flipX = true;
		
		m_resetButtonSymbol = m_resetButton.addImage(resetSymbolFrame, Vector2.zero);
		m_scene.m_uiSpriteEngine3.setSpriteOrder(m_resetButtonSymbol, 200, false);
		
		// Enlarges only the touch area, not the drawn frame.
		m_resetButton.scaleTouchAreaBy(1.5f);
		
		// --- COIN COUNTER ---
		
		m_coinCounter = new CoinCounter(new Vector2(Screen.width*0.5f-75.0f*Main.m_globalSizeScale, Screen.height*0.5f - 18 * Main.m_globalSizeScale),
									    m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, Main.m_fontEngineSmall, 0.25f, m_scene.m_shopSpriteEngine
										, m_scene.m_missionCoinsEarned);
		
		// Counted on wins and losses alike; CheckShowCrossPromotionNews compares it with 5 and
		// resets it.
		MSDKTracking.numOfLevelsPlayed++;
		
		if (m_scene.m_lastMissionSucceeded)
		{
			MSDKTracking.consecutiveWins++;
		
			m_failedCount = 0;
			
			// Star count drives how many stars light up and whether unlock flags are written
			// below.
			int starCount = Missions.getWonStarsCount();
			
			Vector3 rabbidPos = new Vector3(0.0f, -130.0f, 200.0f)*Main.m_globalSizeScale/2;
			m_missionCompleteRabbid = new MissionCompleteRabbid(rabbidPos, starCount);
			m_missionCompleteRabbid.playAnimation();
			
			// Star 1 is always lit; stars 2 and 3 light 0.5 and 1.0 seconds later, but only when
			// the mission earned them.
			m_rabbidStars[0] = new RabbidStar(1, new Vector2(-100, -175)*Main.m_globalSizeScale/2);
			m_rabbidStars[1] = new RabbidStar(2, new Vector2(0, -175)*Main.m_globalSizeScale/2);
			m_rabbidStars[2] = new RabbidStar(3, new Vector2(100, -175)*Main.m_globalSizeScale/2);
			
			m_rabbidStars[0].requestForOn(0.933f);
			
			if(starCount > 1)
				m_rabbidStars[1].requestForOn(1.433f);
			
			if(starCount>2)
				m_rabbidStars[2].requestForOn(1.933f);
			
			// --- MISSION COMPLETE TEXT ---
			
			addMissionCompleteText();
			
			// --- REWARD TEXT ---
			
			addRewardText(0);
			
			// --- TIMER TEXT ---
			
			addTimerText();
			
			// --- NEXT BUTTON ---
			
			Vector2 next_button_pos = new Vector2(Screen.width*0.5f-frame.width*0.1f*scale, -Screen.height*0.5f + 49*scale);
			
			m_nextButton = new MenuButton(
				frame,
				next_button_pos,
			    0.5f,
			    m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine3,
			    FAlign.CENTER, FAlign.CENTER,
			    false
			);
			
			m_nextButton.setPressedFrame(pressedFrame);
			
			FFrame nextSymbolFrame = FrameData.get(SpriteFrame.SYMBOL_NEXT);
			nextSymbolFrame.flipX = true;

			m_nextButtonSymbol = m_nextButton.addImage(nextSymbolFrame, Vector2.zero);
			m_scene.m_uiSpriteEngine3.setSpriteOrder(m_nextButtonSymbol, 200, false);
			
			m_nextButton.scaleTouchAreaBy(1.5f);

			MSDKTracking.MissionTime += MSDKTracking.tryTime;

			m_missionCompleteRabbid.playAnimation();

			// Handle unlock of next levels/ star setting (level 0... to 2)
			if (starCount > 2)
			{
				// On the last mission of the last system neither branch writes a flag.
				if ( Main.selectedMission == GameDataBank.Instance.MissionsConfiguration.SolarSystems[Main.selectedSolarSystem].Missions.Count-1 )
				{
					if ( Main.selectedSolarSystem < GameDataBank.Instance.MissionsConfiguration.SolarSystems.Count-1)
					{
						PlayerPrefs.SetInt(Missions.getMissionIdString(Main.selectedSolarSystem+1,0)+"_replayedCount_0", 1);
						PlayerPrefs.SetInt("SolarSystemUnlocked" + (Main.selectedSolarSystem+1+1), 1);
					}
				}else{
					PlayerPrefs.SetInt(Missions.getMissionIdString(Main.selectedSolarSystem,Main.selectedMission+1)+"_replayedCount_0", 1);
				}
			}
			
		}
		else
		{
			// TRY_STOP is logged here for losses, which is why the exit handler logs it again only
			// after a win.
			m_failedCount++;	
			MSDKTracking.consecutiveWins = 0;
			MSDKTracking.MissionTime += MSDKTracking.tryTime;

			MSDKTracking.logEvent_TRY_STOP();

			m_scene.MissionDescriptionBig.IsMissionFailed = true;
			m_scene.MissionDescriptionBig.refresh();
			m_scene.MissionDescriptionBig.animateIn();
			
			// Only built when no panel exists; exit destroys and nulls it, so each losing entry
			// with the shop active gets a new panel.
			if (m_panel == null && GearShop.IsInGameShopActive())
			{
				m_panel = new MenuPanelHoriz(
					new Vector2( -Screen.width*0.5f + 50.0f*Main.m_globalSizeScale,  -Screen.height*0.5f - 38*Main.m_globalSizeScale),
					14,
					m_scene.m_uiEntityEngine,
					m_scene.m_uiSpriteEngine,
				    Main.m_fontEngineSmall
				);
				
				m_shopButton = m_panel.addBasicButton(string.Empty, new Vector2(0.0f, 72.0f)*Main.m_globalSizeScale, 0.9f, 1.3f, 0.8f, true, SpriteFrame.MENU1_SHOP_BUTTON,false,null,1.2f);
				m_shopButton.setPressedFrame(FrameData.get(SpriteFrame.SHOP_BUTTON_HIGHLIGHTED));
				
				FFrame xShortcutFrame = FrameData.get(SpriteFrame.CONTROLLER_BUTTON_X);
				// Reuses shortcutOffset: the X hint is placed from a third of the shop button's
				// touch size.
				shortcutOffset = new Vector2(m_shopButton.touchSize.x / 3 - xShortcutFrame.width, 
						-(m_shopButton.touchSize.y / 3 - xShortcutFrame.height));
				
				m_shopButton.addControllerShortCut(xShortcutFrame, shortcutOffset, -1);

				m_panel.animateIn();
			}
		}
		
		MissionType mt = Missions.GetCurrentMissionParameters().MissionType;
		// Fires on failure counts 3, 6, 9 and so on, never for USE_BOOST missions and never for
		// missions 0 to 8 of system 0.
		if (mt != MissionType.USE_BOOST && m_failedCount % 3 == 0 && m_failedCount > 0 )
		{
			if (Main.selectedSolarSystem > 0 || (Main.selectedSolarSystem == 0 && Main.selectedMission > 8) )
			{
				// The summary buttons are hidden while the reminder popup is up and shown again in
				// the callback below.
				m_resetButton.setVisibility(false);
				m_exitButton.setVisibility (false);
				if (m_shopButton != null)
				{
					m_shopButton.setVisibility (false);
				}
				
				string leftButtonTitle = null;
				// A left button titled "Disable" is offered only when the player has fewer than
				// 400 coins; with 400 or more the title stays null.
				if (Options.s_coins < 400)
				{
					leftButtonTitle = "Disable";
				}

				int starCount = Missions.getWonStarsCount();

				UiNotifications.nextPopupTimer = 20;
				UiNotifications.addPopupNotification (PopupType.RemindBlackHole,
				                                      leftButtonTitle,
				                                      Strings.get (StringID.REMINDER_BLACK_HOLE),
				                                      string.Empty,
				                                      "400",
				                                      PopupAction.None,
				                                      false,
				                                      null,
				                                      null,
				                                      delegate(bool p_beforeDisplay) 
				                                     {
														// Called with true before the popup appears and with
														// false after it closes. Before display the coin
														// counter is removed and the mission description
														// slides out; after closing both are rebuilt and the
														// hidden buttons shown again.
														if (p_beforeDisplay)
														{
															if (m_coinCounter != null)
															{
																m_coinCounter.destroy ();
															}
															m_coinCounter = null;
															m_scene.MissionDescriptionBig.animateOut (false);
														}
														else
														{
															m_coinCounter = new CoinCounter (new Vector2 (Screen.width * 0.5f - 75.0f * Main.m_globalSizeScale, Screen.height * 0.5f - 18 * Main.m_globalSizeScale),
								                                                 m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, Main.m_fontEngineSmall, 0.25f, m_scene.m_shopSpriteEngine, m_scene.m_missionCoinsEarned);
				
															m_resetButton.setVisibility (true);
															m_exitButton.setVisibility (true);
															if (m_shopButton != null)
															{
																m_shopButton.setVisibility (true);
															}
				
															m_scene.MissionDescriptionBig.animateIn ();
																
															// Accepting the reminder runs the same retry steps
															// as the reset button, then activates a black hole
															// and sets it as the boost on the game state, after
															// the state change.
															if (UiNotifications.ClickedButton2)
															{
																m_failedCount = 0;
																
																submitScores();

																MSDKTracking.TryID++;
																MSDKTracking.firstTryStartTime = System.DateTime.Now;
																
																MSDKTracking.isMissionRetried = true;

																m_scene.m_lastMissionSucceeded = false;
																
																m_scene.restart();
																m_scene.m_stateMachine.changeState(m_scene.state_game);

																ItemManager.Instance.Activate(ConsumableItemId.BLACK_HOLE);
																GameState gameState = (GameState)m_scene.state_game;
																gameState.SetActiveBoost(ConsumableItemId.BLACK_HOLE);
															}
														}
													 },
				                                      -1f,
				                                      -1f,
				                                      -1f,
				                                      -1f);
			}
		}
		
		// Highlights the default button at scale 0.6; buttons that are not selected use 0.5, as
		// selectMenuButton shows.
		getMenuButton(ControllerMapping.selectedButton).setScale(0.6f);
		getMenuButton(ControllerMapping.selectedButton).setHighlightedBackground(true);
	}
	
	
	/// <summary>
	/// Maps the field-name strings used by ControllerMapping to the live buttons; unknown names,
	/// and buttons not created on this entry, give null.
	/// </summary>
	private MenuButton getMenuButton (string button)
	{
		if (button == "m_shopButton")
			return m_shopButton;
		else if (button == "m_resetButton")
			return m_resetButton;
		else if (button == "m_nextButton")
			return m_nextButton;
		else if (button == "m_exitButton")
			return m_exitButton;
		return null;
	}
	
	/// <summary>
	/// Asks the mapping for the neighbour of currentButton in the given direction. An empty or null
	/// id stops the search; an id whose button is null (such as the next button after a loss) is
	/// skipped by searching on from it in the same direction.
	/// </summary>
	private void selectMenuButton (string currentButton, string direction)
	{
		string selectedButton = ControllerMapping.getID(stateName+subState, currentButton, direction);
		
		if (selectedButton != string.Empty && selectedButton != null)
		{
			MenuButton tmpMenuButton = getMenuButton (selectedButton);
			if (tmpMenuButton != null)
			{
				// Play sound
				Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_UPGRADE_1),1.0f,false);
				// Returns the old selection to normal size and background before the new one is
				// highlighted.
				getMenuButton (ControllerMapping.selectedButton).setScale(0.5f);
				getMenuButton (ControllerMapping.selectedButton).setHighlightedBackground(false);
				ControllerMapping.selectedButton = selectedButton;
				tmpMenuButton.setScale(0.6f);
				tmpMenuButton.setHighlightedBackground(true);
			}
			else
			{
				// recursive invoke until we found a button
				selectMenuButton (selectedButton, direction);
			}
		} 
	}
	/// <summary>
	/// Runs at the start of execute so a buttonA press sets wasReleased before the handlers below
	/// read it in the same frame.
	/// </summary>
	private void handleControllerInputs ()
	{
		if (ControllerMapping.isKeyDown("dpad_left", true))
			selectMenuButton (ControllerMapping.selectedButton, "left");
		if (ControllerMapping.isKeyDown("dpad_right", true))
			selectMenuButton (ControllerMapping.selectedButton, "right");
		if (ControllerMapping.isKeyDown("dpad_up", true))
			selectMenuButton (ControllerMapping.selectedButton, "up");
		if (ControllerMapping.isKeyDown("dpad_down", true))
			selectMenuButton (ControllerMapping.selectedButton, "down");
		
		// buttonA is ignored while a popup is on screen, and it only counts as a release when the
		// selected button is both active and visible.
		if (ControllerMapping.isKeyDown("buttonA", true) && !UiNotifications.popupOnScreen && getMenuButton(ControllerMapping.selectedButton) != null)
		{	
			getMenuButton (ControllerMapping.selectedButton).playSound(true);
			getMenuButton (ControllerMapping.selectedButton).wasReleased = getMenuButton (ControllerMapping.selectedButton).active && getMenuButton(ControllerMapping.selectedButton).isVisible;
		}
	}
	
	private void addMissionCompleteText()
	{
		// Scaled the same way as the other summary elements: a base position times half the global
		// size scale.
		Vector2 pos = new Vector2(0,200) *Main.m_globalSizeScale/2;
		float scale = 1.3f*Main.m_globalSizeScale/2;
		
		m_fontEngine.createDropShadowString(Strings.get(StringID.MISSION_COMPLETE).ToUpper(), pos, scale,Color.white, FAlign.CENTER, FAlign.CENTER);
	}
	
	/// <summary>
	/// Shows or updates the "+ N" coin reward for one star step. For example, with 3 won stars,
	/// RealWonStars 2 and p_rabbidNumber 2, GetEarnedCoins gets min(3, 2) = 2 and 2 - (3 - 2) = 1.
	/// A zero reward leaves the display unchanged.
	/// </summary>
	private void addRewardText(int p_rabbidNumber)
	{
		FFrame frame = FrameData.get(SpriteFrame.MENU1_MISSION_COMPLETE_COIN);
		float scale = Main.m_globalSizeScale/2;
		Vector2 pos =  new Vector2(-frame.width/4*scale,-245)*Main.m_globalSizeScale/2;
		
		int rewardCount = 0;
		rewardCount = ((GameState)m_scene.state_game).GetEarnedCoins(Mathf.Min(Missions.getWonStarsCount(),p_rabbidNumber), p_rabbidNumber- (Missions.getWonStarsCount() - Missions.RealWonStars) );
		
		if (rewardCount == 0)
			return;
		
		string rewardStr = "+ "+rewardCount;
		float fontScale = 1.3f*Main.m_globalSizeScale/2;

		// One entity groups the reward text and the coin sprite so the scale tweens below pulse
		// them together.
		if (m_rewardEntityId == -1)
		{
			m_rewardEntityId = m_entityEngine.addEntity(EntityType.UiElement, new Vector2(0,-215)*Main.m_globalSizeScale/2);
		}
		// After the first call the existing string is updated in place rather than a second string
		// created.
		if (m_rewardTextId > -1)
		{
			Main.m_fontEngineSmall.updateDropShadowString(m_rewardTextId, rewardStr, fontScale, Colors.coinCounterText, FAlign.CENTER, FAlign.CENTER);
		}
		else
		{
			m_rewardTextId = Main.m_fontEngineSmall.createDropShadowString(rewardStr, pos, fontScale, Colors.coinCounterText, FAlign.CENTER, FAlign.CENTER);
			m_entityEngine.addEntitySprite(m_rewardEntityId, m_rewardTextId, Main.m_fontEngineSmall.m_spriteEngine,false);
		}
		
		// The coin sits right of the text: its x is half the string width plus half the scaled
		// coin width, so it moves as the number grows.
		if(m_coinSpriteId > -1)
		{
			m_scene.m_uiSpriteEngine.setSpritePosition(m_coinSpriteId, pos + new Vector2(Main.m_fontEngineSmall.getStringWidth(rewardStr, fontScale)/2+frame.width/2*scale,0), false);
		}
		else
		{
			m_coinSpriteId = m_scene.m_uiSpriteEngine.addSprite(pos + new Vector2( Main.m_fontEngineSmall.getStringWidth(rewardStr,fontScale)/2 + frame.width/2*scale,0), frame);
			m_scene.m_uiSpriteEngine.setSpriteScale(m_coinSpriteId, scale);
			m_entityEngine.addEntitySprite(m_rewardEntityId, m_coinSpriteId, m_scene.m_uiSpriteEngine,true);
		}
		// The first tween grows the group from 1 to 1.5 over 0.05; the second has
		// entityStartAtTime, equal to that length, as its last argument and shrinks back to 1 over
		// 0.1.
		float entityStartTime = 0.05f;
		float entityEndTime = 0.1f;
		float entityMaxScale = 1.5f;
		float entityStartAtTime = entityStartTime;
		
		m_entityEngine.addEntityTween(m_rewardEntityId, TweenProperty.scale, TweenStyle.out_quad,new Vector3(1.0f,1.0f,1.0f),new Vector3(entityMaxScale,entityMaxScale,entityMaxScale), entityStartTime, 0.0f);
		m_entityEngine.addEntityTween(m_rewardEntityId, TweenProperty.scale, TweenStyle.in_quad,new Vector3(entityMaxScale,entityMaxScale,entityMaxScale),new Vector3(1.0f,1.0f,1.0f), entityEndTime, entityStartAtTime);
	
		// On the step matching the won star count the coin counter's malus of 30 is removed, once
		// the final reward is shown.
		if (p_rabbidNumber == Missions.getWonStarsCount() && m_coinCounter != null)
		{
			m_coinCounter.RemoveCoinMalus(30);
		}
	}
	
	
	/// <summary>
	/// Public entry for each highlighted star; it only forwards the star number to addRewardText.
	/// </summary>
	public void OnRabbidStarHighlighted(int p_rabbidNumber)
	{
		addRewardText(p_rabbidNumber);
	}
	
	private void addTimerText()
	{
		// Built from the localized label and the timer value formatted by
		// ToolBox.getTimeStringFromSeconds.
		string timerStr = Strings.get( StringID.YOUR_TIME )
						  + " : " + ToolBox.getTimeStringFromSeconds( Timer.TimerValue );
		
		Vector2 pos = new Vector2(0,-285) *Main.m_globalSizeScale/2;
		float scale = 0.8f*Main.m_globalSizeScale/2;
	
		m_timerTextId = m_fontEngine.createDropShadowString(timerStr, pos, scale, ToolBox.getDoubleColor(250,255,245,255), FAlign.CENTER, FAlign.CENTER);
	}
	
	/// <summary>
	/// Returns false while Main.isAmazonSetTopBox is set; otherwise returns whether
	/// Missions.GetWonStars(1, 0) is above zero.
	/// </summary>
	private bool canDisplayReviewPopup()
	{
		if (Main.isAmazonSetTopBox)
		{
			return false;
		}

		return Missions.GetWonStars( 1, 0) > 0;
	}

	/// <summary>
	/// All five conditions must hold, including at least 5 levels played. Showing the news resets
	/// both counters, so at least 5 more summaries are needed before it can show again.
	/// </summary>
	private void CheckShowCrossPromotionNews()
	{
		if (MSDKTracking.numOfLevelsPlayed >= 5
			&& !ParentalLockManager.Instance.IsParentalLockEnabled()
			&& !Main.isAmazonSetTopBox
			&& CrossPromotionAndroid.canShowUrgentNews()
			&& !canDisplayReviewPopup())
		{
			CrossPromotionAndroid.showUrgentNews();
			MSDKTracking.consecutiveWins = 0;
			MSDKTracking.numOfLevelsPlayed = 0;
		}
	}

	private void CheckNDisplayReviewPopup()
	{
	}

	/// <summary>
	/// Every exit path (retry, next and menu) calls this before leaving the summary.
	/// </summary>
	private void submitScores()
	{
		LeaderBoardManager.Instance.OnMissionFinished();
	}

	/// <summary>
	/// Handles one frame: controller input, camera follow, then the reset, next, shop and exit
	/// buttons in that order; the first to act changes state or scene.
	/// </summary>
	public override void execute()
	{
		handleControllerInputs();
		if (m_scene != null)
		{
			m_scene.m_gameCamera.FollowFlyingRabbit();
		}

		if ( m_resetButton != null )
		{	
            // Retry happens on a tap release, or on R1 when no popup is shown and the reset button
            // is visible, so R1 does nothing while the black-hole popup hides it.
            if (m_resetButton.wasReleased || (ControllerMapping.isKeyDown("buttonR1", true) && !UiNotifications.popupOnScreen && m_resetButton.isVisible))
			{
				m_resetButton.playSound(ControllerMapping.isKeyDown ("buttonR1", true));
				
				// submit scores
				submitScores();
				
				// A retry starts a new try in tracking: the id is increased, the start time is
				// taken now and the retried flag is set before the scene restarts.
				MSDKTracking.TryID++;
				MSDKTracking.firstTryStartTime = System.DateTime.Now;
				
				MSDKTracking.isMissionRetried = true;

				m_scene.m_lastMissionSucceeded = false;
				
				m_scene.restart();
				m_scene.m_stateMachine.changeState(m_scene.state_game);
			}
		}
		
		if ( m_nextButton != null )
		{
			if (m_nextButton.wasReleased)
			{
				// relay is 0 when getReplayCount returns 1.
				int relay =  Missions.getReplayCount(Main.selectedSolarSystem,Main.selectedMission,3)-1;
				
				int starCount = Missions.getWonStarsCount();
				// Reads the flag enter writes on a three-star win, using the same choice between
				// the next mission and the first mission of the next system; on the last mission
				// of the last system it stays 0.
				int hideNextButton = 0;
				if (Main.selectedMission == GameDataBank.Instance.MissionsConfiguration.SolarSystems[Main.selectedSolarSystem].Missions.Count-1 )
				{
					if( Main.selectedSolarSystem < GameDataBank.Instance.MissionsConfiguration.SolarSystems.Count-1)
					{
						hideNextButton = PlayerPrefs.GetInt( Missions.getMissionIdString(Main.selectedSolarSystem+1,0)+"_replayedCount_0" );
					}
				}else{
					hideNextButton = PlayerPrefs.GetInt( Missions.getMissionIdString(Main.selectedSolarSystem,Main.selectedMission + 1)+"_replayedCount_0" );
				}
				
				// Below three stars, with relay 0 and the next mission not yet flagged, the unlock
				// popup is shown instead of moving on.
				if (starCount < 3 &&	 relay == 0 && hideNextButton == 0)
				{
					m_resetButton.setVisibility(false);
				    m_nextButton.setVisibility(false);
					m_exitButton.setVisibility (false);

					UiNotifications.nextPopupTimer = 0;
					UiNotifications.addPopupNotification (PopupType.MissionlUnlockWhen3Star,
					                           null,
					                          Strings.get(StringID.REMINDER_NEXT_MISSION),
					                           Strings.get(StringID.UNLOCK_WHOLE_PLANET_BUTTON),
					                           Strings.get(StringID.UNLOCK_NEXT_5_MISSIONS_BUTTON),
					                           PopupAction.None,
					                           false,
					                           null,
					                           null,
					                           delegate(bool p_beforeDisplay)
					                           {
													// Before display every summary element except the
													// buttons is removed and its id or slot reset, so
													// the rebuild after closing starts from empty.
													if (p_beforeDisplay)
													{
														if (m_coinCounter!=null)
														{
			                                            	m_coinCounter.destroy ();
														}
														m_coinCounter = null;
														
														m_fontEngine.clear();
														if (m_rewardEntityId > -1)
														{
															m_entityEngine.removeEntity(m_rewardEntityId);
														}
														m_rewardEntityId = -1;
														if (m_coinSpriteId > -1)
														{
															m_scene.m_uiSpriteEngine.removeSprite(m_coinSpriteId);
														}
														m_coinSpriteId = -1;
														if (m_rewardTextId > -1)
														{
															Main.m_fontEngineSmall.removeStringWithAnchor(m_rewardTextId);
														}
														m_rewardTextId = -1;
														if (m_timerTextId > -1)
														{
															m_fontEngine.removeStringWithAnchor(m_timerTextId);
														}
														m_timerTextId = -1;
														
														for (int i = 0; i < 3; i++)
														{
															if (m_rabbidStars[i] != null)
															{
																m_rabbidStars[i].destroy();
																m_rabbidStars[i] = null;
															}
														}
													}
													else if (UiNotifications.ClickedButton1)
													{
														UiNotifications.nextPopupTimer = 0;
														UiNotifications.addPopupNotification (PopupType.Question,
						                                                                      null,
																							  Strings.get (StringID.UNLOCK_WHOLE_PLANET_TITLE),
						                                                                      string.Empty,
						                                                                      string.Empty,
						                                                                      PopupAction.None,
						                                                                      false,
						                                                                      null,
						                                                                      null,
						                                                                      delegate (bool p_beforeDisplay1) {
							                                       if (p_beforeDisplay1)
							                                       {
							                                       }
							                                       else
							                                       {
								                                       if (UiNotifications.ClickedButton2)
								                                       {
								                                       		// IAP.charge is called only for the Question popup's
								                                       		// second button; declining still rebuilds the
								                                       		// summary.
								                                       		IAP.charge (IAP.Type.UNLOCK_PLANET, Main.selectedSolarSystem);
								                                       }
																	m_coinCounter = new CoinCounter (new Vector2 (Screen.width * 0.5f - 75.0f * Main.m_globalSizeScale, Screen.height * 0.5f - 18 * Main.m_globalSizeScale),
								                                                 m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, Main.m_fontEngineSmall, 0.25f, m_scene.m_shopSpriteEngine, m_scene.m_missionCoinsEarned);
                                                                        m_resetButton.setVisibility (true);
                                                                        m_nextButton.setVisibility (true);
                                                                        m_exitButton.setVisibility (true);
                                                                        addMissionCompleteText ();
																	    addRewardText (0);
																	    addTimerText ();
																	    // The rebuilt stars use the starCount captured when
																	    // the next button was pressed.
																	    m_rabbidStars [0] = new RabbidStar (1, new Vector2 (-100, -175) * Main.m_globalSizeScale / 2);
																	    m_rabbidStars [1] = new RabbidStar (2, new Vector2 (0, -175) * Main.m_globalSizeScale / 2);
																	    m_rabbidStars [2] = new RabbidStar (3, new Vector2 (100, -175) * Main.m_globalSizeScale / 2);
				
																	    m_rabbidStars [0].requestForOn (0.933f);
				
																	    if (starCount > 1)
																		    m_rabbidStars [1].requestForOn (1.433f);
				
																	    if (starCount > 2)
																		    m_rabbidStars [2].requestForOn (1.933f);
		                                 }
								  },
						                                     -1f,
						                                    -1f,
						                                     -1f,
						                                      -1f);
													}
													else if (UiNotifications.ClickedButton2)
													{
                                                        UiNotifications.nextPopupTimer = 0;

                                                        UiNotifications.addPopupNotification(PopupType.Question,
														                                      null,
														                                      Strings.get(StringID.UNLOCK_NEXT_5_MISSIONS_TITLE),
														                                      string.Empty,
														                                      string.Empty,
														                                      PopupAction.None,
														                                      false,
														                                      null,
														                                      null,
														                                      delegate(bool p_beforeDisplay2)
														                                      {
															                                       if (p_beforeDisplay2)
															                                       {
															                                       }
															                                       else
															                                       {
								                                       if (UiNotifications.ClickedButton2)
								                                       {
									                                       IAP.charge (IAP.Type.UNLOCK_5_LEVELS, Main.selectedSolarSystem);
								                                       }
																	m_coinCounter = new CoinCounter (new Vector2 (Screen.width * 0.5f - 75.0f * Main.m_globalSizeScale, Screen.height * 0.5f - 18 * Main.m_globalSizeScale),
								                                                 m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, Main.m_fontEngineSmall, 0.25f, m_scene.m_shopSpriteEngine, m_scene.m_missionCoinsEarned);
                                                                        m_resetButton.setVisibility (true);
                                                                        m_nextButton.setVisibility (true);
                                                                        m_exitButton.setVisibility (true);
                                                                        addMissionCompleteText ();
																	    addRewardText (0);
																	    addTimerText ();
																	    m_rabbidStars [0] = new RabbidStar (1, new Vector2 (-100, -175) * Main.m_globalSizeScale / 2);
																	    m_rabbidStars [1] = new RabbidStar (2, new Vector2 (0, -175) * Main.m_globalSizeScale / 2);
																	    m_rabbidStars [2] = new RabbidStar (3, new Vector2 (100, -175) * Main.m_globalSizeScale / 2);
				
																	    m_rabbidStars [0].requestForOn (0.933f);
				
																	    if (starCount > 1)
																		    m_rabbidStars [1].requestForOn (1.433f);
				
																	    if (starCount > 2)
																		    m_rabbidStars [2].requestForOn (1.933f);
		                                 }
								  },
						                                     -1f,
						                                    -1f,
						                                     -1f,
						                                      -1f);
													}
													else
													{
														// Closing the popup without either button restores
														// the coin counter, the buttons, the texts and the
														// stars; the mission-complete rabbid is not
														// recreated.
														m_coinCounter = new CoinCounter (new Vector2 (Screen.width * 0.5f - 75.0f * Main.m_globalSizeScale, Screen.height * 0.5f - 18 * Main.m_globalSizeScale),
								                                                 m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, Main.m_fontEngineSmall, 0.25f, m_scene.m_shopSpriteEngine, m_scene.m_missionCoinsEarned);
													    m_resetButton.setVisibility(true);
													    m_nextButton.setVisibility(true);
														m_exitButton.setVisibility (true);
														addMissionCompleteText();
														addRewardText(0);
														addTimerText();
														m_rabbidStars[0] = new RabbidStar(1, new Vector2(-100, -175)*Main.m_globalSizeScale/2);
														m_rabbidStars[1] = new RabbidStar(2, new Vector2(0, -175)*Main.m_globalSizeScale/2);
														m_rabbidStars[2] = new RabbidStar(3, new Vector2(100, -175)*Main.m_globalSizeScale/2);
														
														m_rabbidStars[0].requestForOn(0.933f);
														
														if (starCount > 1)
															m_rabbidStars[1].requestForOn(1.433f);
														
														if (starCount > 2)
															m_rabbidStars[2].requestForOn(1.933f);
													}
													return;
												 },
					                                       -1f,
					                                       -1f,
					                                       -1f,
					                                       -1f);
				}
				else
				{
					// Moving on counts as leaving the mission, so the failure streak starts over.
					m_failedCount = 0;
					OnNextButtonClicked();
				}

			}
		}
		
		if(m_panel!=null)
		{	
            // m_shopButton is never null here because it is set and cleared together with m_panel.
            if (m_shopButton.wasReleased || (ControllerMapping.isKeyDown("buttonX", true) && !UiNotifications.popupOnScreen && m_shopButton.isVisible))
			{
				m_shopButton.playSound(ControllerMapping.isKeyDown("buttonX", true));
				m_scene.m_stateMachine.changeState(m_scene.state_inGameGear);
			}
		}

		if ( m_exitButton != null )
		{
			
			// Leaves on the exit tap, the back-key flag or controller B.
			if (m_exitButton.wasReleased || Main.BACK_KEY_PRESSED || ControllerMapping.isKeyDown("buttonB", true))
			{
				m_exitButton.playSound(ControllerMapping.isControllerBackKeyPressed);
				
				submitScores();
				
				// On a loss TRY_STOP was already logged in enter, so it is logged here only after
				// a win.
				if (m_scene.m_lastMissionSucceeded)
				{					
					MSDKTracking.logEvent_TRY_STOP();
				}
				
				MSDKTracking.logEvent_LEVEL_STOP();
				MSDKTracking.resetLevelStop();
				MSDKTracking.TryID = 1;
				
				// The back-key flag is cleared so the menu scene does not handle the same press
				// again.
				Main.BACK_KEY_PRESSED = false;
				m_scene.m_lastMissionSucceeded = false;
				Main.cameFromGameScene = true;
				Main.m_sceneManager.changeScene(Main.m_menuScene);
				m_failedCount = 0;
			}
		}
		
		ControllerMapping.resetInput = false;
		
	}
	
	
	/// <summary>
	/// Logs the end of the try and level, then either starts the next mission in the same system
	/// through the intro state or, after the last mission, moves to mission 0 of a later system via
	/// the menu.
	/// </summary>
	private void OnNextButtonClicked()
	{
		submitScores();
		
		MSDKTracking.logEvent_TRY_STOP();
		MSDKTracking.logEvent_LEVEL_STOP();
		MSDKTracking.resetLevelStop();
		if( Main.selectedMission == GameDataBank.Instance.MissionsConfiguration.SolarSystems[Main.selectedSolarSystem].Missions.Count-1)
		{
			// The system index is only increased while it is below 11; the mission index is reset
			// to 0 either way.
			if( Main.selectedSolarSystem < 11)
				Main.selectedSolarSystem++;
			
			m_scene.m_lastMissionSucceeded = false;
			// The menu scene is loaded only when Main.CameFromGameEnd is false; the selection
			// changes are applied in both cases.
			if( !Main.CameFromGameEnd)
				Main.m_sceneManager.changeScene(Main.m_menuScene);
			
			Main.selectedMission = 0;
		}
		else
		{

			Main.selectedMission++;
			m_scene.restart();
			m_scene.m_stateMachine.changeState(m_scene.state_intro);
		}
	}

	/// <summary>
	/// Destroys everything the state created and resets the ids and fields to -1 or null, so a
	/// later enter or popup callback finds nothing stale.
	/// </summary>
	private void CleanStateElements ()
	{
		// Clear font engine
		if (m_fontEngine!=null)
		{
			// Clearing the font engine also drops the mission-complete string, which has no stored
			// id.
			m_fontEngine.clear();
		}
		if (m_timerTextId > -1)
		{
			m_fontEngine.removeStringWithAnchor(m_timerTextId);
		}
		m_timerTextId = -1;
			
		if (m_rewardEntityId > -1)
		{
			m_entityEngine.removeEntity(m_rewardEntityId);
		}
			
		m_rewardEntityId = -1;

		if (m_coinCounter != null)
		{
			m_coinCounter.destroy();
		}
		m_coinCounter = null;

		if (m_resetButton != null)
		{
			m_resetButton.destroy();
		}
		m_resetButton = null;
		if (m_nextButton != null)
		{
			m_nextButton.destroy();
		}
		m_nextButton = null;
		if (m_exitButton != null)
		{
			m_exitButton.destroy();
		}
		m_exitButton = null;
		if (m_shareButton != null)
		{
			m_shareButton.destroy();
		}
		m_shareButton = null;
		
		for (int i = 0; i < 3; i++)
		{
			if (m_rabbidStars[i] != null)
			{
				m_rabbidStars[i].destroy();
				m_rabbidStars[i] = null;
			}
		}
		// The shop button belongs to the panel, so it is only nulled here rather than destroyed on
		// its own.
		if (m_panel != null)
		{
			m_panel.destroy();
			m_panel = null;
			m_shopButton = null;
		}
		
		if (m_missionCompleteRabbid != null)
			m_missionCompleteRabbid.destroy();
		m_missionCompleteRabbid = null;

	}
	/// <summary>
	/// Input is flagged for reset before the cleanup and again at the end, and Input.ResetInputAxes
	/// clears Unity's axes, so a press that left this screen is not read by the next state.
	/// </summary>
	public override void exit()
	{
		ControllerMapping.resetInput = true;
		
		CleanStateElements ();
		Main.m_soundEngine.removeAllSounds();
		
		FTouchManager.flushTouches();
		Main.m_missionCompleteCam.gameObject.active = false;
		
		ControllerMapping.resetInput = true;
		Input.ResetInputAxes ();
	}
	
	/// <summary>
	/// Hides the three navigation buttons from outside the state; nothing here shows them again
	/// except the popup callbacks.
	/// </summary>
	public void HideButtons()
	{
		m_nextButton.setVisibility(false);
	    m_resetButton.setVisibility(false);
	    m_exitButton.setVisibility(false);
	}
	
	/// <summary>
	/// Removes only the coin counter and the timer text, leaving the buttons and other elements to
	/// exit.
	/// </summary>
	public void OnPlayerFinishedTheGame()
	{
		if (m_coinCounter != null)
		{
			m_coinCounter.destroy();
			m_coinCounter = null;
		}
		
		if (m_timerTextId > -1)
		{
			m_fontEngine.removeStringWithAnchor(m_timerTextId);
			m_timerTextId = -1;
		}
	}
}
