/*
 * Shows the first solar system's tutorial popups (solar system index 0), chosen by mission number.
 * showTutorialStartImage queues the popups for a mission start or the gear shop; update is polled
 * to queue in-mission popups once their condition appears. Static flags stop a popup repeating
 * within a session, and PlayerPrefs keys ending in "_hasSeenTutorial" remember it across sessions.
 * The boost and black hole tutorials need showTutorialStartImage to run first, because it stores
 * the purchase counts in UiNotifications that update compares against to tell whether the player
 * has bought yet.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Tutorial
{	
	/// <summary>
	/// Stored by init.
	/// </summary>
	public static FEntityEngine m_entityEngine;	
	/// <summary>
	/// loadTutResources sets this to null, and updateVisuals and destroy check for null before
	/// using it.
	/// </summary>
	public static FSpriteEngine m_spriteEngine;
	
	/// <summary>
	/// Set by the gear shop callbacks in showTutorialStartImage and returned by isTutorialBlocking.
	/// </summary>
	private static bool					mIsBlockingTutorial			= false;		
	
	/// <summary>
	/// These flags last only for the session. Only s_hasSeenBlackHoleShopTuto is reset, when the
	/// black hole start popup is queued again.
	/// </summary>
	private static bool 				s_hasSeenJetpackTuto	= false;
	private static bool 				s_hasSeenRefillTuto		= false;
	
	private static bool 				s_hasSeenBoostTuto		= false;
	
	private static bool 				s_hasSeenBlackHoleTuto	= false;
	private static bool 				s_hasSeenBlackHoleShopTuto	= false;
	private static bool 				s_hasBoughtBlackHole	= false;
	
	
	/// <summary>
	/// Refill coins are given only at or below this balance: a player with 500 coins gets them, one
	/// with 501 does not.
	/// </summary>
	private static int 					s_refillTutoMaxCoinsToGetFreeCoins = 500;
	private static int 					s_shopTutoMaxCoinsToGetFreeCoins = 1200;
	private static int 					s_boostTutoMaxCoinsToGetFreeCoins = 1200;
	
	/// <summary>
	/// Delay used for start popups, where update uses 0 for an immediate popup and 10 for the black
	/// hole usage hint.
	/// </summary>
	private static int 					s_popupDisplayDelay = 1;

	///////////////////////////////////////////////////////////////////////////////
	// Init unload methods
	///////////////////////////////////////////////////////////////////////////////
	public static void	loadTutResources()
	{
		m_spriteEngine	= null;
	}
	
	public static void	init(FEntityEngine entityEngine)
	{
		m_entityEngine = entityEngine;
	}
	
	public static void	updateVisuals()
	{
		if (m_spriteEngine != null)
			m_spriteEngine.update();
	}
	
	public static void	destroy()
	{
		if (m_spriteEngine != null)
		{
			m_spriteEngine.destroy();
		}
	}
	
	public static void	update()
	{
		// Each mission branch also checks its own seen flag, so every popup here is queued at most
		// once per session even though update runs repeatedly.
		if (Main.selectedSolarSystem == 0)
		{
			if (Main.selectedMission == 2)
			{
				// Show the jetpack tutorial once the Rabbid has the jetpack
				if (Main.m_gameScene.m_flyingRabbid.HasJetpack && !s_hasSeenJetpackTuto)
				{
					// A zero timer makes the popup show without the start delay.
					UiNotifications.nextPopupTimer = 0;
					
					// The pad text is chosen when a controller is connected; position and size are
					// scaled by m_globalSizeScale.
					UiNotifications.AddTextUntilActionCompleted(Strings.get(ControllerMapping.isControllerConnected() ? StringID.TUTO_JETPACK_PAD : StringID.TUTO_JETPACK), PopupAction.Touch, true, null, null, null, -20f * Main.m_globalSizeScale, -110f * Main.m_globalSizeScale, 260f * Main.m_globalSizeScale, 60f * Main.m_globalSizeScale);
					
					s_hasSeenJetpackTuto = true;
				}
			}
			else if (Main.selectedMission == 3)
			{
				// The tutorial starts the first time the fuel has been emptied
				if (Main.m_gameScene.m_flyingRabbid.EmptiedFuelTimes == 1 && !s_hasSeenRefillTuto)
				{
					// EmptiedFuelTimes == 1 matches only the first empty tank, so later empties in
					// the mission do not trigger it.
					UiNotifications.nextPopupTimer = 0;
					
					// Give the player the coins for refill in case he doesn't have too many coins
					if (Options.s_coins <= s_refillTutoMaxCoinsToGetFreeCoins)
					{
						// Gives the first refill prize so the player can afford the refill the
						// popup asks for.
						Options.AddCoins (GameDataBank.Instance.PrizesConfiguration.RefillFuelPrizes [0], false, false);
					}
					
					UiNotifications.AddTextUntilActionCompleted(Strings.get(ControllerMapping.isControllerConnected() ? StringID.TUTO_FUEL_PAD : StringID.TUTO_FUEL), PopupAction.RefillFuel, true, null, null, null, 20f * Main.m_globalSizeScale, -110f * Main.m_globalSizeScale, 260f * Main.m_globalSizeScale, 60f * Main.m_globalSizeScale);
					
					s_hasSeenRefillTuto = true;
				}
			}
			else if (Main.selectedMission == 9)
			{
				// Only if the player did not buy the boost yet
				if (Options.tracking_shop_boughtBoostCount == UiNotifications.s_oldBoostCount && PlayerPrefs.GetInt(Missions.getMissionIdString(0, 9) + "_hasSeenTutorial") != 1)
				{
					// Buy the boost once the shop is opened
					if (!s_hasSeenBoostTuto && ((GameState)Main.m_gameScene.state_game).m_boostPanel.IsShown)
					{
						// Reached only while the bought count still equals the snapshot taken in
						// showTutorialStartImage (no boost bought since), the persisted key is
						// unset, and the boost panel is open.
						UiNotifications.nextPopupTimer = 0;
						
						// The callback gets true before display and false otherwise. Before
						// display it gives the rocket's price in coins, locks the boost slots and
						// every other panel item, and preselects the rocket so only the blinking
						// buy button is useful. The false branch re-enables the pause, shop, coin
						// and launch buttons that the OpenInGameShop popup disabled.
						UiNotifications.AddTextUntilActionCompleted(Strings.get(StringID.TUTO_BOOST2), PopupAction.BuyBoost, false, null, null, (p_beforeDisplay) =>
						{
							if (p_beforeDisplay)
							{
								// Give some coins for the player to be able to buy the boost
								Options.AddCoins(GameDataBank.Instance.ConsumableItemsConfiguration.GetConsumableItemConf (ConsumableItemId.BOOST_ROCKET1).Prize, false, false);
								
								GameState gameState = ((GameState)Main.m_gameScene.state_game);
								
								// Disable the slots
								foreach(MenuButton slotButton in gameState.BoostSlotButtons)
								{
									slotButton.setActive(false, true);
								}
								
								// make sure the boost is selected
								gameState.m_boostPanel.SelectItem(ConsumableItemId.BOOST_ROCKET1);
								
								// disable other elements from the boost panel
								foreach(KeyValuePair<ConsumableItemId, MenuButton> boostButton in gameState.m_boostPanel.MenuButtons)
								{
									if (boostButton.Key != ConsumableItemId.BOOST_ROCKET1)
									{
										boostButton.Value.setActive(false, true);
									}
								}
								
								// Blink the buy button
								gameState.m_boostPanel.BuyButton.Blink(true);
							}
							else
							{
								GameState gameState = ((GameState)Main.m_gameScene.state_game);
								
								// Enable other menu items
								gameState.m_pauseButton.setActive(true, !Main.isAmazonSetTopBox);
								gameState.m_shopButton.setActive(true, true);
								if (gameState.m_coinCounter.m_button != null)
									gameState.m_coinCounter.m_button.setActive(true, true);
								gameState.m_launchButton.setActive(true, false);

								// cptBoost walks SelectedBoosts in step with BoostSlotButtons.
								// Only slots whose entry is UNKNOWN are reactivated, so a slot
								// that now holds a boost stays inactive.
								int cptBoost = 0;
								// Reenable the slots if there was no boost available
								foreach(MenuButton slotButton in gameState.BoostSlotButtons)
								{
									if (gameState.SelectedBoosts[cptBoost] == ConsumableItemId.UNKNOWN)
									{
										slotButton.setActive(true, true);
									}
									++cptBoost;
								}
								
								// Reenable the boost panel
								foreach(KeyValuePair<ConsumableItemId, MenuButton> boostButton in gameState.m_boostPanel.MenuButtons)
								{
										// Every panel button is reactivated, including the ones
										// disabled before display.
										boostButton.Value.setActive(true, true);
								}
								
								// Unblink the buy button
								gameState.m_boostPanel.BuyButton.Blink(false);
							}
								
						}, 20f * Main.m_globalSizeScale, -110f * Main.m_globalSizeScale, 260f * Main.m_globalSizeScale, 60f * Main.m_globalSizeScale);
						
						s_hasSeenBoostTuto = true;
						// Persisted when the popup is queued, so the tutorial does not return in a
						// later session even if the boost was never bought.
						PlayerPrefs.SetInt(Missions.getMissionIdString(0, 9) + "_hasSeenTutorial", 1);
					}
				}
			}
			// Tutorial for Black Hole
			else if (Main.selectedMission == 14 && PlayerPrefs.GetInt(Missions.getMissionIdString(0, 14) + "_hasSeenTutorial") != 1 && !s_hasSeenBlackHoleTuto)
			{
				// Tell to buy the black hole if it has not been bought yet and the shop is opened
				if (Options.tracking_shop_boughtBlackHoleCount == UiNotifications.s_oldBlackHoleCount && ((GameState)Main.m_gameScene.state_game).m_boostPanel.IsShown && !s_hasSeenBlackHoleShopTuto)
				{
					// The buy prompt comes first, while nothing has been bought since the snapshot
					// and the shop panel is shown. Once it has been queued, or the count has
					// changed, the usage hint below is queued after launch instead.
					UiNotifications.nextPopupTimer = 0;
					
					// Same locking and unlocking as the boost tutorial, applied to BLACK_HOLE.
					UiNotifications.AddTextUntilActionCompleted(Strings.get(StringID.TUTO_SHOP_BLACK_HOLE), PopupAction.BuyBlackHole, false, null, null, (p_beforeDisplay) =>
						{
							if (p_beforeDisplay)
							{
								// Give some coins for the player to be able to buy the black hole
								Options.AddCoins(GameDataBank.Instance.ConsumableItemsConfiguration.GetConsumableItemConf (ConsumableItemId.BLACK_HOLE).Prize, false, false);

								GameState gameState = ((GameState)Main.m_gameScene.state_game);
								
								// Disable the slots
								foreach(MenuButton slotButton in gameState.BoostSlotButtons)
								{
									slotButton.setActive(false, true);
								}
								
								// make sure the boost is selected
								gameState.m_boostPanel.SelectItem(ConsumableItemId.BLACK_HOLE);

								// disable other elements from the boost panel
								foreach(KeyValuePair<ConsumableItemId, MenuButton> boostButton in gameState.m_boostPanel.MenuButtons)
								{
									if (boostButton.Key != ConsumableItemId.BLACK_HOLE)
									{
										boostButton.Value.setActive(false, true);
									}
								}
								
								// Blink the buy button
								gameState.m_boostPanel.BuyButton.Blink(true);
							}
							else
							{
								GameState gameState = ((GameState)Main.m_gameScene.state_game);
								
								// Enable other menu items
								gameState.m_pauseButton.setActive(true, !Main.isAmazonSetTopBox);
								gameState.m_shopButton.setActive(true, true);
								if (gameState.m_coinCounter.m_button != null)
									gameState.m_coinCounter.m_button.setActive(true, true);
								gameState.m_launchButton.setActive(true, false);

								int cptBoost = 0;
								// Reenable the slots if there was no boost available
								foreach(MenuButton slotButton in gameState.BoostSlotButtons)
								{
									if (gameState.SelectedBoosts[cptBoost] == ConsumableItemId.UNKNOWN)
									{
										slotButton.setActive(true, true);
									}
									++cptBoost;

								}
								
								// Reenable the boost panel
								foreach(KeyValuePair<ConsumableItemId, MenuButton> boostButton in gameState.m_boostPanel.MenuButtons)
								{
										boostButton.Value.setActive(true, true);
								}
								
								// Unblink the buy button
								gameState.m_boostPanel.BuyButton.Blink(false);
								
								// Keeps showTutorialStartImage from queuing the black hole shop
								// prompt again on later starts in this session.
								s_hasBoughtBlackHole = true;
							}
							
					}, 20f * Main.m_globalSizeScale, -110f * Main.m_globalSizeScale, 260f * Main.m_globalSizeScale, 60f * Main.m_globalSizeScale);
					
					s_hasSeenBlackHoleShopTuto = true;
				}
				// Otherwise tell to use it if the mission has been launched
				else if (Main.m_gameScene.m_flyingRabbid.m_hasBeenLaunched)
				{
					// Unlike the other in-mission popups, this hint waits 10 instead of appearing
					// at once.
					UiNotifications.nextPopupTimer = 10;
					
					UiNotifications.AddTextUntilActionCompleted(Strings.get(StringID.TUTO_TOUCH_SCREEN_BLACK_HOLE), PopupAction.Touch, true, null, null, null, -20f * Main.m_globalSizeScale, -110f * Main.m_globalSizeScale, 260f * Main.m_globalSizeScale, 60f * Main.m_globalSizeScale);
					
					s_hasSeenBlackHoleTuto = true;
					// Setting the persisted key ends both this branch and the black hole start
					// branch for later sessions.
					PlayerPrefs.SetInt(Missions.getMissionIdString(0, 14) + "_hasSeenTutorial", 1);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns true after queuing the fuel, fuel economy or pause alerts and either bat shop popup.
	/// It returns false for the launch, boost and black hole prompts and when nothing matches.
	/// Branches are tested in order, and only the first match queues anything.
	/// </summary>
	public static bool showTutorialStartImage(bool p_firstMissionStart = false)
	{
		// Only the mission 8 branch acts in the gear state; every other branch requires isGeared
		// to be false.
		bool isGeared = Main.m_gameScene.m_stateMachine.getCurrentState () == Main.m_gameScene.state_inGameGear;
		
		if (Main.selectedSolarSystem == 0)
		{
			// Tell to launch the flying rabbit
			if (!isGeared && Main.selectedMission == 0)
			{
				// The launch prompt has no seen flag or key, so it is queued on every non-gear
				// start of mission 0.
				UiNotifications.nextPopupTimer = s_popupDisplayDelay;
				
				UiNotifications.AddTextUntilActionCompleted(Strings.get(ControllerMapping.isControllerConnected() ? StringID.TUTO_BEGINNING_PAD:StringID.TUTO_BEGINNING), PopupAction.LaunchFlyingRabbit, false, null, null, null,  0f, -110f * Main.m_globalSizeScale, 260f * Main.m_globalSizeScale, 60f * Main.m_globalSizeScale);
				
				return false;
			}
			// Tell the fuel concept if this is the first start
			else if (!isGeared && Main.selectedMission == 3 && p_firstMissionStart)
			{
				UiNotifications.nextPopupTimer = s_popupDisplayDelay;

			    // Alerts for missions 3, 11 and 1 show only when the caller passes
			    // p_firstMissionStart.
			    UiNotifications.addPopupNotification(PopupType.Alert, null, Strings.get(StringID.TUTO_LEARN_FUEL), Strings.get (StringID.OK));
				
				return true;
			}
			// Ask to upgrade the bat
			else if (Main.selectedMission == 8 && PlayerPrefs.GetInt(Missions.getMissionIdString(0, 8) + "_hasSeenTutorial") != 1)
			{
				if (isGeared)
				{
					// Stores the current power level in UiNotifications for later comparison.
					UiNotifications.s_oldPowerLevel = Options.stat_powerLevel;
					
					// Mark the tutorial as seen if the bat is already upgraded
					if (Options.stat_powerLevel >= 50)
					{
						// If the bat is already at 50 or more, the key is set now: the popup is
						// still queued this time, but this branch is skipped afterwards.
						PlayerPrefs.SetInt(Missions.getMissionIdString(0, 8) + "_hasSeenTutorial", 1);
					}
					
					UiNotifications.nextPopupTimer = s_popupDisplayDelay;
					
					// Before display it blocks the tutorial, grants the next bat's price below
					// level 50, stops category and jetpack changes, disables the coin and back
					// buttons, and blinks the bat upgrade. The false branch undoes each step and
					// persists the key.
					UiNotifications.AddTextUntilActionCompleted(Strings.get(StringID.TUTO_SHOP2), PopupAction.UpgradeBat, false, null, null, (p_beforeDisplay) =>
					{
						if (p_beforeDisplay)
						{
							mIsBlockingTutorial = true;
						
							if (Options.stat_powerLevel < 50)
							{
								// With power at 50 or more no coins are given, since the upgrade
								// is not needed.
								Options.AddCoins(RabbidItems.getNextBatPrize(), false, false);
							}
							
							// disable the section buttons and the back button
							GearShop.CanChangeCategory = false;
							GearShop.CanUpgradeJetpack = false;
							
							if (GearShop.m_coinCounter.m_button != null)
								GearShop.m_coinCounter.m_button.setActive(false, true);
							if (GearShop.m_headerBar.m_backButton != null)
								GearShop.m_headerBar.m_backButton.setActive(false, true);
							
							if (GearShop.m_upgradeBat != null && GearShop.m_upgradeBat.m_button != null)
								GearShop.m_upgradeBat.m_button.Blink(true);
						}
						else
						{
							// Clears blocking before the shop controls are restored.
							mIsBlockingTutorial = false;
							
							GearShop.CanChangeCategory = true;
							GearShop.CanUpgradeJetpack = true;
							
							if (GearShop.m_coinCounter.m_button != null)
								GearShop.m_coinCounter.m_button.setActive(true, true);
							if (GearShop.m_headerBar.m_backButton != null)
								GearShop.m_headerBar.m_backButton.setActive(true, true);
							
							if (GearShop.m_upgradeBat != null && GearShop.m_upgradeBat.m_button != null)
								GearShop.m_upgradeBat.m_button.Blink(false);
							PlayerPrefs.SetInt(Missions.getMissionIdString(0, 8) + "_hasSeenTutorial", 1);
						}

					}, 0f, -80f * Main.m_globalSizeScale, 150f * Main.m_globalSizeScale, 90f * Main.m_globalSizeScale);
					
				}
				else
				{
					UiNotifications.nextPopupTimer = s_popupDisplayDelay;
					
					// Outside the gear state the player is first sent to the shop, and the key
					// stays unset so the gear branch still runs when the shop opens.
					UiNotifications.AddTextUntilActionCompleted(Strings.get(ControllerMapping.isControllerConnected() ? StringID.TUTO_SHOP_PAD : StringID.TUTO_SHOP), PopupAction.OpenShop, false, null, null, (p_beforeDisplay) =>
                                           {
                                            // Blink the shop button
                                            mIsBlockingTutorial = !p_beforeDisplay;
                                            
                                            if (p_beforeDisplay)
                                            {
                                                (((TutorialImageState)Main.m_gameScene.state_tutImage)).ShopButton.Blink(true);
                                            }
                                           }
					, 20f * Main.m_globalSizeScale, -110f * Main.m_globalSizeScale, 280f * Main.m_globalSizeScale, 60f * Main.m_globalSizeScale);
				}
				
				return true;
			}
			// Tell to buy a boost
			else if (!isGeared && Main.selectedMission == 9 && PlayerPrefs.GetInt(Missions.getMissionIdString(0, 9) + "_hasSeenTutorial") != 1)
			{
				// Notify the player has not bought the boost yet
				UiNotifications.s_oldBoostCount = Options.tracking_shop_boughtBoostCount;
				
				// The boost count stored just above is what update compares to detect that no
				// boost has been bought yet.
				UiNotifications.nextPopupTimer = s_popupDisplayDelay;
				// Disables the pause, shop, coin and launch buttons so the blinking boost slots
				// are the only way forward. The false branch here only stops the blinking;
				// update's BuyBoost callback re-enables the buttons.
				UiNotifications.AddTextUntilActionCompleted(Strings.get(ControllerMapping.isControllerConnected() ? StringID.TUTO_BOOST_SHOP_PAD : StringID.TUTO_BOOST_SHOP), PopupAction.OpenInGameShop, false, null, null, (p_beforeDisplay) =>
				                                            {
					// Disable the menu items and blink the boost slots in game
					if (p_beforeDisplay)
					{
						GameState gameState = ((GameState)Main.m_gameScene.state_game);

						gameState.m_pauseButton.setActive(false, !Main.isAmazonSetTopBox);
						gameState.m_shopButton.setActive(false, true);
						if (gameState.m_coinCounter.m_button != null)
							gameState.m_coinCounter.m_button.setActive(false, true);
						gameState.m_launchButton.setActive(false, false);

						foreach(MenuButton slotButton in gameState.BoostSlotButtons)
						{
							slotButton.Blink(true);
						}
					}
					else
					{
						GameState gameState = ((GameState)Main.m_gameScene.state_game);
						
						// Unblink the boost slots
						foreach(MenuButton slotButton in gameState.BoostSlotButtons)
						{
							slotButton.Blink(false);
						}
					}
					
				}, 20f * Main.m_globalSizeScale, -110f * Main.m_globalSizeScale, 260f * Main.m_globalSizeScale, 60f * Main.m_globalSizeScale);

				return false;
			}
			// Tell about fuel economy
			else if (!isGeared && Main.selectedMission == 11 && p_firstMissionStart)
			{
				UiNotifications.nextPopupTimer = s_popupDisplayDelay;

				UiNotifications.addPopupNotification(PopupType.Alert, null, Strings.get(StringID.TUTO_FUEL_ECONOMY), Strings.get (StringID.OK));
				
				return true;
			}
			// Tell about the pause
			else if (!isGeared && Main.selectedMission == 1 && p_firstMissionStart)
			{
				UiNotifications.nextPopupTimer = s_popupDisplayDelay;

				UiNotifications.addPopupNotification(PopupType.Alert, null, Strings.get(StringID.TUTO_PAUSE), Strings.get (StringID.OK));
				
				return true;
			}
			// Tell to buy the black hole
			else if (!isGeared && Main.selectedMission == 14 && PlayerPrefs.GetInt(Missions.getMissionIdString(0, 14) + "_hasSeenTutorial") != 1 && !s_hasBoughtBlackHole)
			{
				// Notify the player has not bought the black hole yet
				UiNotifications.s_oldBlackHoleCount = Options.tracking_shop_boughtBlackHoleCount;
				// Clearing this lets update queue the in-shop buy prompt again after this start
				// popup.
				s_hasSeenBlackHoleShopTuto = false;
				
				UiNotifications.nextPopupTimer = s_popupDisplayDelay;
				
				// Uses the same button locking as the boost prompt; update's BuyBlackHole callback
				// re-enables them.
				UiNotifications.AddTextUntilActionCompleted(Strings.get(StringID.TUTO_SHOP_BLACK_HOLE), PopupAction.OpenInGameShop, false, null, null, (p_beforeDisplay) =>
					{
					// Disable the menu items and blink the boost slots in game
					if (p_beforeDisplay)
					{
						GameState gameState = ((GameState)Main.m_gameScene.state_game);
						
						gameState.m_pauseButton.setActive(false, !Main.isAmazonSetTopBox);
						gameState.m_shopButton.setActive(false, true);
						if (gameState.m_coinCounter.m_button != null)
							gameState.m_coinCounter.m_button.setActive(false, true);
						gameState.m_launchButton.setActive(false, false);
						
						foreach(MenuButton slotButton in gameState.BoostSlotButtons)
						{
							slotButton.Blink(true);
						}
					}
					else
					{
						GameState gameState = ((GameState)Main.m_gameScene.state_game);
						
						// Unblink the boost slots
						foreach(MenuButton slotButton in gameState.BoostSlotButtons)
						{
							slotButton.Blink(false);
						}
					}
					
				}, 20f * Main.m_globalSizeScale, -110f * Main.m_globalSizeScale, 260f * Main.m_globalSizeScale, 60f * Main.m_globalSizeScale);
				
				// Returns false, like the boost prompt, unlike the alert branches.
				return false;
			}
		}
		
		
		// Reached for any other solar system and for missions without a matching tutorial.
		return false;
	}
	
	/// <summary>
	/// Reads the flag that the mission 8 shop callbacks set.
	/// </summary>
	public static bool isTutorialBlocking()
	{
		return mIsBlockingTutorial;
	}
}
