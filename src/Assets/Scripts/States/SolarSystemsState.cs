/*
 * The solar system selection screen, built around a star map. On entering, it loads this state's
 * controller mappings, creates the header, star map, star counter and a shop button that slides up
 * from below. Controller input moves a named selection among "m_shopButton", "m_backButton" and
 * "m_selectedSystem"; the last stands for the star map's currently selected system, and A sets
 * wasReleased on the selected item. In execute, a released locked system opens an unlock-planet
 * popup whose callback either restores this screen or, if the state is already mission selection,
 * tears the screen down and changes state. Back goes to the main menu and the shop to the gear
 * state.
 */
using System;
using UnityEngine;

public class SolarSystemsState : State
{
    MenuScene               m_scene;
    MenuHeaderBar           m_headerBar;
    StarMap                 m_starMap;
    StarCounter             m_starCounter;
    MenuButton              m_shopButton;
    /// <summary>
    /// Holds the index of the locked system whose popup is open, so the popup callback can read it
    /// later; it is -1 until the first such popup.
    /// </summary>
    int selectedSystem = -1;
    
    public SolarSystemsState()
    { 
        
    }
    
    /// <summary>
    /// The key this state uses for every mapping lookup: loading the mappings, the default button
    /// and getID.
    /// </summary>
    private static string controllerStateName = "SolarSystemsState";
    
    public override void enter(IStatedObject _parent)
    {
        ControllerMapping.loadControllerMappings(controllerStateName);
        Main.m_shortCutSpriteEngine.clear();
        ControllerMapping.selectedButton = ControllerMapping.getDefaultButton(controllerStateName);
        m_scene = Main.m_menuScene;
        m_headerBar = new MenuHeaderBar(null, true, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine3, m_scene.m_fontEngineSmall);
        m_starMap = new StarMap(m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, m_scene.m_fontEngineBig);
        m_starCounter = new StarCounter(new Vector2(Screen.width * 0.5f - 30 * Main.m_globalSizeScale, Screen.height * 0.5f - 30 * Main.m_globalSizeScale), m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine3, m_scene.m_fontEngineSmall);
        m_shopButton = new MenuButton(FrameData.get(SpriteFrame.MENU1_SHOP_BUTTON), new Vector2(0, 72) * Main.m_globalSizeScale + new Vector2(-Screen.width * 0.5f + 50 * Main.m_globalSizeScale, -Screen.height * 0.5f - 38 * Main.m_globalSizeScale), 0.45f, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, FAlign.CENTER, FAlign.CENTER, false);
        if (ControllerMapping.isControllerConnected()) {
            m_shopButton.setPressedFrame(FrameData.get(SpriteFrame.SHOP_BUTTON_HIGHLIGHTED));
        }
        FFrame frame = FrameData.get(SpriteFrame.CONTROLLER_BUTTON_X);
        Vector2 pos = new Vector2((m_shopButton.touchSize.x / 3) - frame.width, -((m_shopButton.touchSize.y / 3) - frame.height));
        m_shopButton.addControllerShortCut(frame, pos, -1);
        // The shop button moves from 500 units below its original position back up to it over 0.25
        // seconds, with no delay.
        m_scene.m_uiEntityEngine.addEntityTween(m_shopButton.m_entityId, TweenProperty.position, TweenStyle.ease_in_out_back, m_shopButton.originalPosition + new Vector2(0, -500), m_shopButton.originalPosition, 0.25f, 0f);

    }
    
    private void handleController() {
        MenuButton mb = null;
        // Up and down are else-if, so at most one vertical move happens per frame; right and left
        // work the same way.
        if (ControllerMapping.isKeyDown("dpad_up", true)) {
            handleKey("up");
        } else if (ControllerMapping.isKeyDown("dpad_down", true)) {
            handleKey("down");
        }
        
        // While the star map system is selected, left and right do not move the selection.
        if (!ControllerMapping.selectedButton.Equals("m_selectedSystem")) {
            if (ControllerMapping.isKeyDown("dpad_right", true)) {
                handleKey("right");
            } else if (ControllerMapping.isKeyDown("dpad_left", true)) {
                handleKey("left");
            }
        }
        
        if (ControllerMapping.isKeyDown("buttonA", true)) {
            Debug.Log("ControllerMapping.selectedButton " + ControllerMapping.selectedButton);
            if (ControllerMapping.selectedButton.Equals("m_selectedSystem")) {
                // A on the system marks the star map's selected system as released; execute's loop
                // over systems then reacts to it if it is locked.
                m_starMap.systems[m_starMap.m_selectedSystem].wasReleased = true;
            } else {
                mb = getMenuButton(ControllerMapping.selectedButton);
                if (mb != null) {
                    // Inside this branch isKeyDown("buttonA") is already true, so the button's
                    // sound is played with true.
                    mb.playSound(ControllerMapping.isKeyDown("buttonA", true));
                    mb.wasReleased = true;
                }
            } 
        }
    }
    
    /// <summary>
    /// The next item is highlighted before the current one is unhighlighted, and then the selection
    /// is moved. Names that getMenuButton does not know fall through to the star map system check.
    /// </summary>
    private void handleKey(string direction) {
        MenuButton mb = null;
        string nextButtonName = ControllerMapping.getID(controllerStateName, ControllerMapping.selectedButton, direction);
        if (nextButtonName != string.Empty) {
            Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_UPGRADE_1), 1, false);
            mb = getMenuButton(nextButtonName);
            if (mb != null) {
                mb.setScale(0.6f);
                mb.setHighlightedBackground(true);
            } else if (nextButtonName.Equals("m_selectedSystem")) {
                m_starMap.systems[m_starMap.m_selectedSystem].setHighlightedWorld(true);
            }
            mb = getMenuButton(ControllerMapping.selectedButton);
            if (mb != null) {
                mb.setScale(0.5f);
                mb.setHighlightedBackground(false);
            } else if (ControllerMapping.selectedButton.Equals("m_selectedSystem")) {
                m_starMap.systems[m_starMap.m_selectedSystem].setHighlightedWorld(false);
            }            
            ControllerMapping.selectedButton = nextButtonName;
            Debug.Log("mb " + ControllerMapping.selectedButton);
        }
    }
    
    /// <summary>
    /// Only two names map to buttons. Every other name, including "m_selectedSystem", gives null.
    /// </summary>
    private MenuButton getMenuButton(string buttonName) {
        switch (buttonName) {
            case "m_shopButton":
                return m_shopButton;
            case "m_backButton":
                return m_headerBar.m_backButton;
            default:
                return null;
        }
    }

    public override void execute()
    {
        if (UiNotifications.popupOnScreen) {
            return;
        }
        handleController();
        // The loop assumes at least 12 systems. Only released systems that are locked are handled
        // here; open ones are left alone in this loop.
        for (int i = 0; i < 12; i++) {
            if (m_starMap.systems[i].wasReleased && m_starMap.systems[i].IsLocked) {
                selectedSystem = i;
                m_shopButton.setVisibility(false);
                m_starMap.showMapAndIndicator(false);
                m_starCounter.destroy();
                UiNotifications.nextPopupTimer = 0;
                // The callback acts only when its flag is false. Clicking the second popup button
                // charges the planet unlock for selectedSystem and makes it the current solar
                // system.
                UiNotifications.addPopupNotification(PopupType.Question, null, Strings.get(StringID.UNLOCK_WHOLE_PLANET_TITLE), string.Empty, string.Empty, PopupAction.UnlockPlanet, false, null, null,new Popup.CallbackDelegate((p_beforeDisplay1) => {
                    if (!p_beforeDisplay1) {
                        if (UiNotifications.ClickedButton2) {
                            IAP.charge(IAP.Type.iOSIAPUnlockPlanet, selectedSystem);
                            Main.selectedSolarSystem = selectedSystem;
                        }
                        // What happens next depends on the state machine's state when the popup
                        // closes. If it is still this screen, the hidden widgets are restored. If
                        // it is mission selection, this screen's widgets are destroyed and nulled
                        // and the state is changed to mission selection.
                        if (Main.m_menuScene.m_stateMachine.getCurrentState() == Main.m_menuScene.state_solarSystemSelect) {
                            m_shopButton.setVisibility(true);
                            m_starCounter = new StarCounter(new Vector2(Screen.width * 0.5f - 30 * Main.m_globalSizeScale, Screen.height * 0.5f - 30 * Main.m_globalSizeScale), m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine3, m_scene.m_fontEngineSmall);
                            m_starMap.showMapAndIndicator(true);
                        } else if (Main.m_menuScene.m_stateMachine.getCurrentState() == Main.m_menuScene.state_missionSelect) {                           
                            if (m_shopButton != null)
                            {
                                m_shopButton.destroy();
                            }
                            m_shopButton = null;
                            if (m_starCounter != null)
                            {
                                m_starCounter.destroy();
                            }
                            m_starCounter = null;
                            if (m_starMap != null)
                            {
                                m_starMap.destroy();
                            }
                            m_starMap=null;
                            Main.m_menuScene.m_stateMachine.changeState(Main.m_menuScene.state_missionSelect);

                        }
                        
                    }
                }), -1, -1, -1, -1);
            }
        }
        // The back button, the device back key and the B button all return to the main menu.
        if (m_headerBar.m_backButton.wasReleased || Main.BACK_KEY_PRESSED || ControllerMapping.isKeyDown("buttonB", true))
        {
            Main.BACK_KEY_PRESSED = false;
            m_scene.m_stateMachine.changeState(m_scene.state_mainMenu);
        }
        else if (m_shopButton.wasReleased || (m_shopButton.isVisible && ControllerMapping.isKeyDown("buttonX", true)))
        {
            m_shopButton.playSound(ControllerMapping.isKeyDown("buttonX", true));
            m_scene.m_stateMachine.changeState(m_scene.state_menuGear);
        }
        ControllerMapping.resetInput = false;
    }

    public override void exit()
    {
        // resetInput is raised both before and after teardown, and touches and input axes are
        // flushed, so the next state starts with no pending press.
        ControllerMapping.resetInput = true;
        m_headerBar.destroy();
        m_starMap.destroy();
        m_starCounter.destroy();
        m_shopButton.destroy();
        FTouchManager.flushTouches();
        Input.ResetInputAxes();
        ControllerMapping.resetInput = true;
    }
}
