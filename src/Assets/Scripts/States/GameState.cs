/*
 * Runs the flight phase of a mission. enter builds the HUD and fills the three boost slots from
 * ItemManager's active items. Each execute call handles pause, shop and boost buying, then either
 * launches the rabbid from a button or a touch or, after launch, steps its flight until it has
 * ended. launch turns the active boosts into launch power, a used-boost count and a pending black
 * hole, then clears the list. endMission scores the mission and moves to the summary state, and
 * exit destroys the HUD that enter built.
 */
using UnityEngine;

public class GameState : State
{
	/// <summary>
	/// isTouchOnHud names slots 0 to 2 one by one, so that list must follow this count.
	/// </summary>
	public const int BOOST_SLOT_COUNT = 3;

	private GameScene m_scene;

	public CoinCounter m_coinCounter;
	public DistanceMeter m_distanceMeter;
	public FreezeMeter m_freezeMeter;
	public MenuButton m_pauseButton;
	public MenuButton m_shopButton;
	public MenuButton m_launchButton;
	public MenuButton m_refillButton;
	public BoostPanel m_boostPanel;

	/// <summary>
	/// Indexes match between the two arrays; an empty slot holds ConsumableItemId.UNKNOWN, and
	/// slots fill from index 0 upward.
	/// </summary>
	private MenuButton[] m_boostSlotButtons = new MenuButton[BOOST_SLOT_COUNT];
	private ConsumableItemId[] m_selectedBoosts = new ConsumableItemId[BOOST_SLOT_COUNT];

	/// <summary>
	/// True while a touch that began off the HUD is down; after launch it makes the rabbid burn
	/// fuel.
	/// </summary>
	private bool m_isTouchHeld;
	private bool m_missionEnded;
	/// <summary>
	/// Boosts active at launch; endMission scores this unless the mission is about distance or
	/// coins.
	/// </summary>
	private int m_usedBoosts;
	/// <summary>
	/// Refills bought during this flight; it selects the next refill price.
	/// </summary>
	private int m_refillCount;
	/// <summary>
	/// A bought black hole that no touch has placed yet.
	/// </summary>
	private bool m_hasBlackHole;

	public MenuButton[] BoostSlotButtons { get { return m_boostSlotButtons; } }
	public ConsumableItemId[] SelectedBoosts { get { return m_selectedBoosts; } }

	public override void enter(IStatedObject _parent)
	{
		m_scene = Main.m_gameScene;
		m_isTouchHeld = false;
		m_missionEnded = false;
		float gs = Main.m_globalSizeScale;

		m_coinCounter = new CoinCounter(new Vector2(Screen.width * 0.5f - 75.0f * gs, Screen.height * 0.5f - 18 * gs),
			m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, Main.m_fontEngineSmall, 0f, m_scene.m_shopSpriteEngine);
		m_distanceMeter = new DistanceMeter(new Vector2(0f, Screen.height * 0.5f - 30f * gs), m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, m_scene.m_fontEngineSmall);
		m_distanceMeter.animateIn();
		m_freezeMeter = new FreezeMeter(new Vector2(0f, Screen.height * 0.5f - 70f * gs), m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, m_scene.m_fontEngineSmall);

		m_pauseButton = new MenuButton(FrameData.get(SpriteFrame.PAUSE_BOX), new Vector2(-Screen.width * 0.5f + 40f * gs, Screen.height * 0.5f - 80f * gs), 0.5f, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine);
		m_pauseButton.addImage(FrameData.get(SpriteFrame.SYMBOL_PAUSE), Vector2.zero);

		m_shopButton = new MenuButton(FrameData.get(SpriteFrame.MENU1_SHOP_BUTTON), new Vector2(-Screen.width * 0.5f + 40f * gs, Screen.height * 0.5f - 130f * gs), 0.5f, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine);
		m_shopButton.setVisibility(GearShop.IsShopActive());

		m_launchButton = new MenuButton(FrameData.get(SpriteFrame.MENU1_PLAY_BUTTON), new Vector2(Screen.width * 0.5f - 60f * gs, -Screen.height * 0.5f + 60f * gs), 0.75f, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine);
		m_launchButton.setVisibility(!m_scene.m_flyingRabbid.m_hasBeenLaunched);
		// Shares the launch button's spot; it only shows after launch, when the launch button is
		// hidden.
		m_refillButton = new MenuButton(FrameData.get(SpriteFrame.REFILL_ICON), m_launchButton.originalPosition, 0.75f, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine);
		m_refillButton.setPressedFrame(FrameData.get(SpriteFrame.MENU1_REFILL_ICON_CLICKED));
		m_refillButton.setVisibility(false);

		for (int i = 0; i < BOOST_SLOT_COUNT; i++)
		{
			m_boostSlotButtons[i] = new MenuButton(FrameData.get(SpriteFrame.BOOST_BUTTON), new Vector2(-Screen.width * 0.5f + (40f + 45f * i) * gs, -Screen.height * 0.5f + 40f * gs), 0.5f, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine);
			m_boostSlotButtons[i].setVisibility(GearShop.IsInGameShopActive() && !m_scene.m_flyingRabbid.m_hasBeenLaunched);
			// Emptied first because SetActiveBoost only fills UNKNOWN slots.
			m_selectedBoosts[i] = ConsumableItemId.UNKNOWN;
		}
		foreach (ConsumableItemId item in ItemManager.Instance.m_activeItems)
		{
			SetActiveBoost(item);
		}

		m_boostPanel = new BoostPanel(m_scene.m_uiEntityEngine, m_scene.m_shopSpriteEngine, m_scene.m_fontEngineSmall);

		m_scene.GameChrono.show();
		AudioStorage.playMusic(HSound.BIGBANG_SPACEY_BASSPULSE64, Config.musicMaxVol, "gameMusic", true);
		Main.timeDifference = MSDKTracking.calculateTotalMenuTime();
		MSDKTracking.menuTime += Main.timeDifference;
		MSDKTracking.totalMenuTime += Main.timeDifference;
		MSDKTracking.firstTimeMissionStart = System.DateTime.Now;
	}

	public bool isPauseEnabled()
	{
		return m_pauseButton != null && m_pauseButton.active && !m_missionEnded;
	}

	public void resetMission()
	{
		m_scene.restart();
		m_scene.m_stateMachine.changeState(m_scene.state_game);
	}

	/// <summary>
	/// Fills the first empty slot, drawing an orb for BLACK_HOLE and a rocket for any other item;
	/// with all three slots full the item is dropped. The null check covers buttons cleared by
	/// exit.
	/// </summary>
	public void SetActiveBoost(ConsumableItemId p_item)
	{
		for (int i = 0; i < BOOST_SLOT_COUNT; i++)
		{
			if (m_selectedBoosts[i] == ConsumableItemId.UNKNOWN)
			{
				m_selectedBoosts[i] = p_item;
				if (m_boostSlotButtons[i] != null)
				{
					m_boostSlotButtons[i].addImage(FrameData.get(p_item == ConsumableItemId.BLACK_HOLE ? SpriteFrame.BOOST_ORB : SpriteFrame.BOOST_ROCKET), Vector2.zero);
					m_boostSlotButtons[i].setActive(false, true);
				}
				return;
			}
		}
	}

	/// <summary>
	/// 40 collected coins with p_stars 3 and p_newStars 2 give 80; a p_newStars above p_stars
	/// counts as p_stars, and one below 0 counts as 0.
	/// </summary>
	public int GetEarnedCoins(int p_stars, int p_newStars)
	{
		return m_scene.m_collectedCoins * Mathf.Clamp(p_newStars, 0, p_stars);
	}

	/// <summary>
	/// Every touch counts as HUD while the boost panel is open; it reads all seven buttons, so it
	/// only works between enter and exit.
	/// </summary>
	private bool isTouchOnHud(Vector2 p_screenPos)
	{
		if (m_boostPanel.IsShown)
			return true;
		FEntityEngine engine = m_scene.m_uiEntityEngine;
		if (m_coinCounter.m_button != null && engine.isInsideTouchArea(m_coinCounter.m_button.m_entityId, p_screenPos))
			return true;
		MenuButton[] buttons = new MenuButton[] { m_pauseButton, m_shopButton, m_launchButton, m_refillButton, m_boostSlotButtons[0], m_boostSlotButtons[1], m_boostSlotButtons[2] };
		foreach (MenuButton button in buttons)
		{
			if (button.isVisible && engine.isInsideTouchArea(button.m_entityId, p_screenPos))
				return true;
		}
		return false;
	}

	private void launch(Vector2 p_direction)
	{
		FlyingRabbid rabbid = m_scene.m_flyingRabbid;
		// Each BOOST_ROCKET1 multiplies again: power 10, extra boost 0.2 and two rockets with
		// maxBoostModifier 0.5 give 10 × 1.2 × 1.5 × 1.5 = 27.
		float power = Options.getPlayerPower() * (1f + Options.getExtraBatBoost());

		m_usedBoosts = ItemManager.Instance.m_activeItems.Count;
		m_refillCount = 0;
		m_hasBlackHole = false;
		foreach (ConsumableItemId item in ItemManager.Instance.m_activeItems)
		{
			if (item == ConsumableItemId.BOOST_ROCKET1)
				power *= 1f + Config.maxBoostModifier;
			else if (item == ConsumableItemId.BLACK_HOLE)
				m_hasBlackHole = true;
		}
		// Cleared so these boosts are not applied to a later launch.
		ItemManager.Instance.m_activeItems.Clear();

		// A touch on or near the rabbid gives a vector too short to aim with, so it falls back to
		// the launch button's (1, 1) direction.
		if (p_direction.sqrMagnitude < 1f)
			p_direction = new Vector2(1f, 1f);
		rabbid.launch(p_direction.normalized * power, Options.getPlayerBatSpin());

		m_launchButton.setVisibility(false);
		m_shopButton.setVisibility(false);
		for (int i = 0; i < BOOST_SLOT_COUNT; i++)
			m_boostSlotButtons[i].setVisibility(false);
		if (m_coinCounter.m_button != null)
			m_coinCounter.move(Vector2.zero, false);

		UiNotifications.OnActionCompleted(PopupAction.LaunchFlyingRabbit);
		MSDKTracking.logEvent_RABBIT_POS();
		FDebug.Log("Launch: power " + power + ", direction " + p_direction.normalized);
	}

	public override void execute()
	{
		// A popup freezes the state unless it is of type TextWhileActionNotCompleted.
		if (UiNotifications.popupOnScreen && UiNotifications.popupType != PopupType.TextWhileActionNotCompleted)
			return;

		if (!UiNotifications.popupOnScreen)
			Tutorial.update();

		FlyingRabbid rabbid = m_scene.m_flyingRabbid;

		// BACK_KEY_PRESSED is cleared so one press is handled once; with the boost panel open, the
		// press only closes it.
		if (m_pauseButton.wasReleased || Main.BACK_KEY_PRESSED || ControllerMapping.isKeyDown("buttonPause", true))
		{
			Main.BACK_KEY_PRESSED = false;
			if (m_boostPanel.IsShown)
			{
				m_boostPanel.hide();
			}
			else if (m_pauseButton.active)
			{
				m_scene.m_stateMachine.changeState(m_scene.state_pause);
				return;
			}
		}

		if (m_shopButton.wasReleased && m_shopButton.isVisible)
		{
			GearShop.m_selectedCategory = 0;
			m_scene.m_stateMachine.changeState(m_scene.state_inGameGear);
			return;
		}

		for (int i = 0; i < BOOST_SLOT_COUNT; i++)
		{
			if (m_boostSlotButtons[i].wasReleased && m_selectedBoosts[i] == ConsumableItemId.UNKNOWN)
			{
				m_boostPanel.show();
				UiNotifications.OnActionCompleted(PopupAction.OpenInGameShop);
			}
		}

		if (m_boostPanel.IsShown)
			m_boostPanel.update();
		if (m_boostPanel.IsShown && m_boostPanel.BuyButton.wasReleased)
		{
			ConsumableItemId item = m_boostPanel.SelectedItem;
			int prize = GameDataBank.Instance.ConsumableItemsConfiguration.GetConsumableItemConf(item).Prize;
			// Slots fill from index 0, so an empty last slot means one slot is free; otherwise
			// nothing is bought and the coin counter wobbles.
			if (Options.s_coins >= prize && m_selectedBoosts[BOOST_SLOT_COUNT - 1] == ConsumableItemId.UNKNOWN)
			{
				Options.SpendCoins(prize);
				if (item == ConsumableItemId.BLACK_HOLE)
					Options.tracking_shop_boughtBlackHoleCount++;
				else
					Options.tracking_shop_boughtBoostCount++;
				Main.m_soundEngine.playSound(AudioStorage.get(HSound.STORE_BUY), 1f);
				ItemManager.Instance.Activate(item);
				SetActiveBoost(item);
				m_boostPanel.hide();
			}
			else
			{
				m_coinCounter.wobble();
			}
		}

		bool touchBegan = false;
		Vector2 touchPos = Vector2.zero;
		// The last off-HUD touch to begin this frame gives the position; any ending touch clears
		// m_isTouchHeld, even with another finger still down.
		foreach (Touch touch in FTouchManager.m_touches)
		{
			if (touch.phase == TouchPhase.Began && !isTouchOnHud(touch.position))
			{
				touchBegan = true;
				touchPos = touch.position;
				m_isTouchHeld = true;
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				m_isTouchHeld = false;
			}
		}

		if (!rabbid.m_hasBeenLaunched)
		{
			bool canLaunch = m_launchButton.active && !m_boostPanel.IsShown;
			if (canLaunch && (m_launchButton.wasReleased || ControllerMapping.isKeyDown("buttonA", true)))
			{
				launch(new Vector2(1f, 1f));
			}
			else if (canLaunch && touchBegan)
			{
				// Passing the zoom distance as z maps the touch to world space at the camera's
				// zoom depth; launch then aims from the rabbid toward that point.
				Vector3 target = Main.m_mainCam.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, m_scene.m_gameCamera.m_zoomDistance));
				launch((Vector2)target - rabbid.m_pos);
			}
			// Cleared each frame before launch, so the launching touch does not burn fuel right
			// after.
			m_isTouchHeld = false;
		}
		else
		{
			if (m_hasBlackHole && touchBegan)
			{
				rabbid.m_blackHole = Main.m_mainCam.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, m_scene.m_gameCamera.m_zoomDistance));
				rabbid.m_hasBlackHole = true;
				m_hasBlackHole = false;
			}
			if (m_refillButton.isVisible && m_refillButton.wasReleased)
			{
				int[] prizes = GameDataBank.Instance.PrizesConfiguration.RefillFuelPrizes;
				// The price grows with each refill and stays at the last entry: with prices {10,
				// 20, 40}, the third and every later refill cost 40.
				int prize = prizes[Mathf.Min(m_refillCount, prizes.Length - 1)];
				if (Options.s_coins >= prize)
				{
					Options.SpendCoins(prize);
					m_refillCount++;
					MSDKTracking.numRefuel++;
					rabbid.refillFuel(Config.fuelTankSize);
					UiNotifications.OnActionCompleted(PopupAction.RefillFuel);
				}
				else
				{
					m_coinCounter.wobble();
				}
			}
			// Toggles only when the condition changes, keeping the button shown exactly while the
			// rabbid has a jetpack with no fuel.
			if (m_refillButton.isVisible != (rabbid.HasJetpack && rabbid.m_fuel <= 0f))
				m_refillButton.setVisibility(!m_refillButton.isVisible);

			bool burn = m_isTouchHeld || ControllerMapping.isKeyPressed("buttonA", true);
			// Flight and timer advance a fixed step per call and stand still while a popup pauses
			// the game.
			if (!UiNotifications.isPausingGame())
			{
				rabbid.update(burn, Time.fixedDeltaTime);
				Timer.TimerValue += Time.fixedDeltaTime;
			}
			if (rabbid.HasEnded)
			{
				endMission();
				return;
			}
		}

		m_scene.m_gameCamera.FollowFlyingRabbit();
	}

	private void endMission()
	{
		m_missionEnded = true;
		FlyingRabbid rabbid = m_scene.m_flyingRabbid;
		MissionParameters mission = Missions.GetCurrentMissionParameters();

		// The scored value is the distance, the collected coins, or for any other mission type the
		// boosts used.
		float value = m_usedBoosts;
		if (mission.MissionType == MissionType.REACH_DISTANCE)
			value = m_scene.m_travelledDistance;
		else if (mission.MissionType == MissionType.COLLECT_COINS)
			value = m_scene.m_collectedCoins;

		int stars = 0;
		// USE_BOOST gives 3 stars or none; the other types give 1, 2 or 3 stars at 100, 125 or 150
		// % of the target, so target 1000 and distance 1300 give 2.
		if (mission.MissionType == MissionType.USE_BOOST)
			stars = value >= mission.Target ? 3 : 0;
		else if (value >= mission.Target * 1.5f)
			stars = 3;
		else if (value >= mission.Target * 1.25f)
			stars = 2;
		else if (value >= mission.Target)
			stars = 1;

		Missions.SetWonStars(stars);
		m_scene.m_lastMissionSucceeded = stars > 0;
		// Coins and the star total use Missions.RealWonStars as read after SetWonStars, not the
		// stars just computed.
		m_scene.m_missionCoinsEarned = GetEarnedCoins(stars, Missions.RealWonStars);
		Options.AddCoins(m_scene.m_missionCoinsEarned, false, false);
		Options.stat_starCount += Missions.RealWonStars;
		Options.stat_totalAirmiles += (int)m_scene.m_travelledDistance;
		Options.save();

		FDebug.Log("Mission end: " + (rabbid.m_hasTouchedPlanet ? "touched planet" : (rabbid.m_isFrozen ? "frozen" : "left the system"))
			+ ", " + mission.MissionType + " " + value + "/" + mission.Target + ", stars " + stars);

		if (m_scene.m_lastMissionSucceeded
			&& Main.selectedSolarSystem == GameDataBank.Instance.MissionsConfiguration.SolarSystems.Count - 1
			&& Main.selectedMission == Missions.missionCount - 1)
		{
			Main.instance.OnPlayerFinishedTheGame();
		}

		m_scene.m_stateMachine.changeState(m_scene.state_summary);
	}

	public override void exit()
	{
		MSDKTracking.enteredInMenuTime = System.DateTime.Now;
		m_coinCounter.destroy();
		m_distanceMeter.destroy();
		m_freezeMeter.destroy();
		m_pauseButton.destroy();
		m_shopButton.destroy();
		m_launchButton.destroy();
		m_refillButton.destroy();
		for (int i = 0; i < BOOST_SLOT_COUNT; i++)
		{
			m_boostSlotButtons[i].destroy();
			m_boostSlotButtons[i] = null;
		}
		m_boostPanel.destroy();
		m_scene.GameChrono.hide();
		// Flushed so no pending touch reaches the next state.
		FTouchManager.flushTouches();
	}
}
