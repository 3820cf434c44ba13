/*
 * Runs the gear shop as a menu state and tracks how long the player spends in the menu and the
 * shop. On entering, it counts a store visit, adds the elapsed menu time to the tracking totals,
 * hides the title screen's flying rabbid and builds the shop from the menu scene's engines. Each
 * frame it updates the shop and checks for a back request. On back, it logs shop time and exit
 * events, then returns to whichever state opened it. On leaving, it removes the shop, shows the
 * rabbid again and restarts the menu timer.
 */
using System;
using UnityEngine;

public class MenuGearState : State
{
    MenuScene m_scene;
 
    public MenuGearState() {

    }
    
    public override void enter(IStatedObject _parent)
    {
        // The shop entry time is stamped here, and the menu time just measured is added to both
        // the per-session and the total counters.
        MSDKTracking.numStoreVisit++;
        MSDKTracking.enteredTimeInShop = System.DateTime.Now;
		Main.timeDifference = MSDKTracking.calculateTotalMenuTime();
		MSDKTracking.menuTime += Main.timeDifference;
		MSDKTracking.totalMenuTime += Main.timeDifference;

        m_scene = Main.m_menuScene;
        m_scene.m_titleScreenFlyingRabbid.hide();
        GearShop.createShop(m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, m_scene.m_uiSpriteEngine3, m_scene.m_shopSpriteEngine);
    }
    
    public override void execute()
    {
        // There are four ways out. The device back key counts only while the header's back button
        // is active.
        if (GearShop.m_headerBar.m_backButton.wasReleased || (GearShop.m_headerBar.m_backButton.active && Main.BACK_KEY_PRESSED) || ControllerMapping.isKeyDown("buttonB", true) || ControllerMapping.backControllReleased) {
            Main.BACK_KEY_PRESSED = false;
            // While a popup is on screen, the back input is used up (its flags are cleared) but
            // the shop stays open.
            if (UiNotifications.popupOnScreen) {
                ControllerMapping.isControllerBackKeyPressed = false;
                ControllerMapping.backControllReleased = false;
                return;
            }
            ControllerMapping.isControllerBackKeyPressed = false;
            ControllerMapping.backControllReleased = false;
			Main.timeDifference = MSDKTracking.calculateTimeSpentInShop();
            MSDKTracking.timeSpentInShop += Main.timeDifference;
			MSDKTracking.shopTime += Main.timeDifference;
			MSDKTracking.totalShopTime += Main.timeDifference;
			// The name of the state the machine will move to is recorded before reverting, for the
			// exit log.
			MSDKTracking.nextPage = StateMachine.getnextState().ToString();
            MSDKTracking.logEvent_SHOP_EXIT();
			MSDKTracking.logEvent_RABBIT_MGMT();

            // The state reverts instead of changing to a fixed state, because both the solar
            // system screen and the mission screen change into this state.
            m_scene.m_stateMachine.revertToPreviousState();
        }
        // The shop still updates on the frame a back request is handled.
        GearShop.updateShop();
    }

    public override void exit()
    {
        Input.ResetInputAxes();
        // The menu timer restarts here, matching the shop timer stamped in enter. The coins-spent
        // counter starts from zero on the next visit.
        MSDKTracking.enteredInMenuTime = System.DateTime.Now;
        MSDKTracking.totalCoinsSpentInShop = 0;
        GearShop.removeShop();
        m_scene.m_titleScreenFlyingRabbid.show();
                    FTouchManager.flushTouches();
    }
}
