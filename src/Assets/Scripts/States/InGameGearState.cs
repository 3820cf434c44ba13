/*
 * A game-scene state that opens the gear shop on enter, updates it each frame until a back action,
 * and removes it on exit. Along the way it records time spent in menus, levels and the shop.
 */
using UnityEngine;

public class InGameGearState : State
{
	private GameScene m_scene;

	public override void enter(IStatedObject _parent)
	{
		MSDKTracking.numStoreVisit++;
		MSDKTracking.enteredTimeInShop = System.DateTime.Now;
		Main.timeDifference = MSDKTracking.calculateTotalMenuTime();
		MSDKTracking.menuTime += Main.timeDifference;
		MSDKTracking.totalMenuTime += Main.timeDifference;
		// Mission time is added to the level totals only when the shop was opened from gameplay.
		if (Main.m_gameScene.m_stateMachine.getPreviousState() == Main.m_gameScene.state_game)
		{
			Main.timeDifference = MSDKTracking.calculateMissionTime();
			MSDKTracking.levelsTime += Main.timeDifference;
			MSDKTracking.totalLevelsTime += Main.timeDifference;
		}

		m_scene = Main.m_gameScene;
		UiNotifications.OnActionCompleted(PopupAction.OpenShop);
		GearShop.createShop(m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, m_scene.m_uiSpriteEngine3, m_scene.m_shopSpriteEngine);
		Tutorial.showTutorialStartImage();
	}

	public override void execute()
	{
		// The back flags are cleared before the popup check, so a back press made while a blocking
		// popup is up is consumed and not replayed later.
		if (GearShop.m_headerBar.m_backButton.wasReleased || (GearShop.m_headerBar.m_backButton.active && Main.BACK_KEY_PRESSED) || ControllerMapping.isKeyDown("buttonB", true) || ControllerMapping.backControllReleased)
		{
			Main.BACK_KEY_PRESSED = false;
			ControllerMapping.isControllerBackKeyPressed = false;
			ControllerMapping.backControllReleased = false;
			if (UiNotifications.popupOnScreen && UiNotifications.popupType != PopupType.TextWhileActionNotCompleted)
				return;

			Main.timeDifference = MSDKTracking.calculateTimeSpentInShop();
			MSDKTracking.timeSpentInShop += Main.timeDifference;
			MSDKTracking.shopTime += Main.timeDifference;
			MSDKTracking.totalShopTime += Main.timeDifference;
			MSDKTracking.logEvent_SHOP_EXIT();

			// Returns to the summary screen if that screen opened the shop, otherwise goes into
			// gameplay.
			if (m_scene.m_stateMachine.getPreviousState() == m_scene.state_summary)
				m_scene.m_stateMachine.revertToPreviousState();
			else
				m_scene.m_stateMachine.changeState(m_scene.state_game);
			return;
		}
		GearShop.updateShop();
	}

	public override void exit()
	{
		// Clears axis input and flushes touches so the press that closed the shop does not reach
		// the next state.
		Input.ResetInputAxes();
		MSDKTracking.enteredInMenuTime = System.DateTime.Now;
		MSDKTracking.totalCoinsSpentInShop = 0;
		GearShop.removeShop();
		FTouchManager.flushTouches();
	}
}
