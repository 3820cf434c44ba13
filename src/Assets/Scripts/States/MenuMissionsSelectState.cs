/*
 * The mission selection screen for the current solar system. On entering, it loads that system's
 * missions and builds one button per mission, locked or open by star and replay rules. It also
 * builds the shop button and then maps the string IDs used by ControllerMapping to those objects
 * in buttonDict. Controller input moves ControllerMapping.selectedButton between these IDs and
 * turns an A press into wasReleased on the selected item, so touch and controller go through the
 * same checks in execute. A locked mission opens an unlock-purchase popup (or, in admin mode,
 * starts anyway); an open mission starts the game scene. On leaving, it destroys the UI and clears
 * the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuMissionsSelectState : State
{
    /// <summary>
    /// This fixes both the array size and the fifteen mission keys in buttonDict. The loop in enter
    /// writes m_missionButtons[mission] for every mission, so Missions.missionCount must not exceed
    /// it.
    /// </summary>
    const int MAX_BUTTONS = 15;
    
    MenuScene                   m_scene;
    MenuPanelHoriz              m_panel;
    MissionSelection            m_missionSelectionScreen;
    MenuSelectMission           m_centerMenu;
    MenuButton                  m_shopButton;
    private bool                m_adminMode;
    private bool                m_demoMode;
    
    private SelectMissionButton[] m_missionButtons = new SelectMissionButton[MAX_BUTTONS];
    /// <summary>
    /// Keys are 1-based: "m_missionButtons[1]" to "m_missionButtons[15]" map to array indices 0 to
    /// 14. Two more keys are "m_backButton" and "m_shopButton".
    /// </summary>
    public Dictionary<string, object> buttonDict = new Dictionary<string, object>();


    public MenuMissionsSelectState() {
    }

    public override void enter(IStatedObject _parent)
    {
        ControllerMapping.loadControllerMappings("MenuMissionsSelectState");
        // The +1 matches the 1-based keys. For example, selectedMission 2 gives
        // "m_missionButtons[3]", which the dictionary maps to array index 2.
        ControllerMapping.selectedButton = "m_missionButtons[" + (Main.selectedMission + 1)+ "]";
        
        Main.m_shortCutSpriteEngine.clear();
        
        m_scene = Main.m_menuScene;
		Missions.load(Main.selectedSolarSystem);
        m_demoMode = Main.IsDemoModeEnabled();
        
        Vector2 missionScreenOffset = new Vector2(-30, 0) * Main.m_globalSizeScale;

        // Every mission button is added at Vector2.zero; where each one ends up is left to
        // MenuSelectMission.
        m_centerMenu = new MenuSelectMission(new Vector2(-125 * Main.m_globalSizeScale, Screen.height/2 - 95 * Main.m_globalSizeScale), 14, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine3, Main.m_fontEngineSmall);

        for (int mission = 0; mission < Missions.missionCount; mission++)
        {
            int missionstar = Missions.GetWonStars(Main.selectedSolarSystem, mission);
			// This reads the PlayerPrefs key formed as the mission id string plus
			// "_replayedCount_0", defaulting to 0 when the key is absent.
			int missionReplayCount = PlayerPrefs.GetInt(Missions.getMissionIdString(Main.selectedSolarSystem, mission) + "_replayedCount_" + 0, 0);
			// A mission is locked only when all of these hold: it is not the first, it has no
			// stars, the previous mission has fewer than 3 stars, it was never replayed, and demo
			// mode is off. For example, mission 4 with 0 stars is locked if mission 3 has 2 stars
			// and open if mission 3 has 3. Mission 0 is always open.
			if ((mission > 0) && ((missionstar <= 0) && (Missions.GetWonStars(Main.selectedSolarSystem,mission - 1) < 3) && missionReplayCount == 0 && !m_demoMode))
			{
				m_missionButtons[mission] = m_centerMenu.addBasicButton(Vector2.zero * Main.m_globalSizeScale, 1.05f, 0.8f, false, 0, SpriteFrame.MISSION_SELECTION_BG_LOCKED, missionstar, false);
				m_missionButtons[mission].setLocked();
			}
			else
			{
				m_missionButtons[mission] = m_centerMenu.addBasicButton(Vector2.zero * Main.m_globalSizeScale, 1.05f, 0.8f, false, 0, SpriteFrame.MISSION_SELECTION_BG, missionstar, true);
			}
        }
        
        m_missionSelectionScreen = new MissionSelection(m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine3, true, missionScreenOffset);

        // The shop button sits bottom-left. x is -width/2 + 50s and y is -height/2 - 38s + 72s =
        // -height/2 + 34s, where s is m_globalSizeScale.
        m_shopButton = new MenuButton(FrameData.get(SpriteFrame.MENU1_SHOP_BUTTON), new Vector2(0, 72) * Main.m_globalSizeScale + new Vector2(-Screen.width * 0.5f + 50 * Main.m_globalSizeScale, -Screen.height * 0.5f - 38 * Main.m_globalSizeScale), 0.45f, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine, FAlign.CENTER, FAlign.CENTER, false);
        if (ControllerMapping.isControllerConnected()) {
            // The highlighted frame doubles as the controller-selection look, so it is set only
            // when a controller is connected.
            m_shopButton.setPressedFrame(FrameData.get(SpriteFrame.SHOP_BUTTON_HIGHLIGHTED));
        }
        FFrame frame = FrameData.get(SpriteFrame.CONTROLLER_BUTTON_X);
        // This offsets the X shortcut icon from the button's center by a third of its touch size,
        // minus the icon size.
        Vector2 pos = new Vector2((m_shopButton.touchSize.x / 3) - frame.width, -((m_shopButton.touchSize.y / 3) - frame.height));
        m_shopButton.addControllerShortCut(frame, pos, -1);
        m_adminMode = ((Main)UnityEngine.Object.FindObjectOfType(typeof(Main))).AdminMode;
        // The dictionary must be built after every button exists, because it stores references.
        // Slots beyond missionCount hold null.
        createButtonDictionary();
        // If the remembered mission is locked, the selection falls back to the first mission: key
        // "[1]", array index 0.
        if (!m_missionButtons[Main.selectedMission].isLocked) {
            setLevelSelectionBackground(m_missionButtons[Main.selectedMission], true);
        } else {
            ControllerMapping.selectedButton = "m_missionButtons[" + 1 + "]";
            setLevelSelectionBackground(m_missionButtons[0], true);
        }
        
    }
    
    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this runs only once per enter, and exit clears
    /// the dictionary before the next one.
    /// </summary>
    private void createButtonDictionary() {
        Debug.Log("Creating Dict...");
        buttonDict.Add("m_missionButtons[1]", m_missionButtons[0]);
        buttonDict.Add("m_missionButtons[2]", m_missionButtons[1]);
        buttonDict.Add("m_missionButtons[3]", m_missionButtons[2]);
        buttonDict.Add("m_missionButtons[4]", m_missionButtons[3]);
        buttonDict.Add("m_missionButtons[5]", m_missionButtons[4]);
        buttonDict.Add("m_missionButtons[6]", m_missionButtons[5]);
        buttonDict.Add("m_missionButtons[7]", m_missionButtons[6]);
        buttonDict.Add("m_missionButtons[8]", m_missionButtons[7]);
        buttonDict.Add("m_missionButtons[9]", m_missionButtons[8]);
        buttonDict.Add("m_missionButtons[10]", m_missionButtons[9]);
        buttonDict.Add("m_missionButtons[11]", m_missionButtons[10]);
        buttonDict.Add("m_missionButtons[12]", m_missionButtons[11]);
        buttonDict.Add("m_missionButtons[13]", m_missionButtons[12]);
        buttonDict.Add("m_missionButtons[14]", m_missionButtons[13]);
        buttonDict.Add("m_missionButtons[15]", m_missionButtons[14]);
        buttonDict.Add("m_backButton", m_missionSelectionScreen.m_headerBar.m_backButton);
        buttonDict.Add("m_shopButton", m_shopButton);
    }
    
    /// <summary>
    /// Each direction is checked on its own, so several moves can happen in one frame. Confirm is
    /// checked last, so it acts on the selection after any moves.
    /// </summary>
    private void handleController() {
        if (ControllerMapping.isKeyDown("dpad_up", true)) {
            handlekeys("up");
        } 
        if (ControllerMapping.isKeyDown("dpad_down", true)) {
            handlekeys("down");
        } 
        if (ControllerMapping.isKeyDown("dpad_left", true)) {
            handlekeys("left");
        } 
        if (ControllerMapping.isKeyDown("dpad_right", true)) {
            handlekeys("right");
        } 
        
        if (ControllerMapping.isKeyDown("buttonA", true)) {
            handlekeys("confirm");
        } 
        
    }
    
    /// <summary>
    /// This has a visual effect only with a controller connected. The locked flag and the set flag
    /// together pick one of four frames: highlighted locked, highlighted open, normal open, or
    /// normal locked.
    /// </summary>
    private void setLevelSelectionBackground(SelectMissionButton sm, bool set) {
        if (!ControllerMapping.isControllerConnected()) {
            return;
        }
        if (sm.isLocked && set) {
            sm.setFrame(FrameData.get(SpriteFrame.LEVEL_LOCK_BUTTON_HIGHLIGHTED), false);
        } else if (!sm.isLocked && set) {
            sm.setFrame(FrameData.get(SpriteFrame.LEVELSELECTION_BUTTON_HIGHLIGHTED), false);
        } else if (!sm.isLocked && !set) {
            sm.setFrame(FrameData.get(SpriteFrame.MISSION_SELECTION_BG), false);
        } else {
            sm.setFrame(FrameData.get(SpriteFrame.MISSION_SELECTION_BG_LOCKED), false);
        }
    }
    
    /// <summary>
    /// When getID returns a neighbour for this direction, the current item is unhighlighted and the
    /// neighbour highlighted. The type of each item picks how: a MenuButton is rescaled to 0.5
    /// (normal) or 0.6 (highlighted), while a SelectMissionButton changes frame through
    /// setLevelSelectionBackground.
    /// </summary>
    private void handlekeys(string key) {
        if (ControllerMapping.getID("MenuMissionsSelectState", ControllerMapping.selectedButton, key) != string.Empty) {
            Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_UPGRADE_1), 1, false);
            // This compares the exact runtime type name instead of using an is-check; any type not
            // named "MenuButton" takes the else branch, which casts to SelectMissionButton.
            if (buttonDict[ControllerMapping.selectedButton].GetType().ToString().Equals("MenuButton")) {
                MenuButton mb = (MenuButton)buttonDict[ControllerMapping.selectedButton];
                mb.setScale(0.5f);
                mb.setHighlightedBackground(false);
                if (buttonDict[ControllerMapping.getID("MenuMissionsSelectState", ControllerMapping.selectedButton, key)].GetType().ToString().Equals("SelectMissionButton")) {
                    SelectMissionButton sm = (SelectMissionButton)buttonDict[ControllerMapping.getID("MenuMissionsSelectState", ControllerMapping.selectedButton, key)];
                    setLevelSelectionBackground(sm, true);
                } else {
                    mb = (MenuButton)buttonDict[ControllerMapping.getID("MenuMissionsSelectState", ControllerMapping.selectedButton, key)];
                    mb.setScale(0.6f);
                    mb.setHighlightedBackground(true);
                }
            } else {
                SelectMissionButton sm = (SelectMissionButton)buttonDict[ControllerMapping.selectedButton];
                setLevelSelectionBackground(sm, false);
                if (buttonDict[ControllerMapping.getID("MenuMissionsSelectState", ControllerMapping.selectedButton, key)].GetType().ToString().Equals("SelectMissionButton")) {
                    sm = (SelectMissionButton)buttonDict[ControllerMapping.getID("MenuMissionsSelectState", ControllerMapping.selectedButton, key)];
                    setLevelSelectionBackground(sm, true);
                } else {
                    MenuButton mb =  (MenuButton)buttonDict[ControllerMapping.getID("MenuMissionsSelectState", ControllerMapping.selectedButton, key)];
                    mb.setScale(0.6f);
                    mb.setHighlightedBackground(true);
                }
            }
            
            // The selection is updated only after the visuals, because every getID call above must
            // still start from the old selection.
            ControllerMapping.selectedButton = ControllerMapping.getID("MenuMissionsSelectState", ControllerMapping.selectedButton, key);
        }
        
        // Confirm only sets wasReleased on the selected item. execute then handles it in the same
        // frame, because handleController runs before those checks.
        if (key.Equals("confirm")) {
            if (ControllerMapping.selectedButton.Contains("m_missionButtons")) {
                
                SelectMissionButton sm = ((SelectMissionButton)buttonDict[ControllerMapping.selectedButton]);
                sm.wasReleased = true;
                
            }
            if (ControllerMapping.selectedButton.Contains("m_backButton")) {
                
                m_missionSelectionScreen.m_headerBar.m_backButton.wasReleased = true;
                
            }
            if (ControllerMapping.selectedButton.Contains("m_shopButton")) {
                
                // The shop sound plays here because execute's shop branch passes
                // isKeyDown("buttonX"), which is false for an A press.
                m_shopButton.playSound(true);
                m_shopButton.wasReleased = true;
                
            }
        }
    }

    public override void execute()
    {
        // While a popup is up, no input is handled and resetInput is not cleared.
        if (UiNotifications.popupOnScreen) {
            return;
        }
        handleController();
        
        if (m_missionSelectionScreen.m_headerBar.m_backButton.wasReleased || Main.BACK_KEY_PRESSED || ControllerMapping.isKeyDown("buttonB", true))
        {
            Main.BACK_KEY_PRESSED = false;
            // The B button, the device back key and the header's back button all go back to solar
            // system selection.
            m_scene.m_stateMachine.changeState(m_scene.state_solarSystemSelect);
        } else if (m_shopButton.wasReleased || ControllerMapping.isKeyDown("buttonX", true)) {
            m_shopButton.playSound(ControllerMapping.isKeyDown("buttonX", true));
            m_scene.m_stateMachine.changeState(m_scene.state_menuGear);
        }

        // Only the first released button is handled each frame, because both branches end the
        // loop.
        for (int i = 0; i < m_missionButtons.Length; i++)
        {
            if (m_missionButtons[i] != null && m_missionButtons[i].wasReleased)
            {
                if (m_missionButtons[i].isLocked && !m_demoMode)
                {
                    Main.m_soundEngine.playSound(AudioStorage.get(HSound.UI_INVALID_01), 1, false);
                    // Admin mode still plays the invalid sound but then starts the locked mission.
                    if (m_adminMode)
                    {
                        Main.selectedMission = i;
                        Main.m_sceneManager.changeScene(Main.m_gameScene);
                        break;
                    }

                    // The shop button and star counter are hidden while the unlock popup shows.
                    // Their pending releases are cleared so they do not fire behind it.
                    m_shopButton.setVisibility(false);
                    m_missionSelectionScreen.m_starCounter.destroy();
                    m_shopButton.wasReleased = false;
                    m_missionSelectionScreen.m_headerBar.m_backButton.wasReleased = false;
                    UiNotifications.nextPopupTimer = 0;
                    // The callback acts only when its flag is false. If the popup's second button
                    // was clicked, it charges the unlock for the current solar system. In every
                    // case it shows the shop button again and rebuilds the star counter at the top
                    // right (width/2 - 30s, height/2 - 30s).
                    UiNotifications.addPopupNotification(PopupType.Question, null, Strings.get(StringID.UNLOCK_NEXT_5_MISSIONS_TITLE), string.Empty, string.Empty, PopupAction.UnlockNext5Mission, false, null, null,new Popup.CallbackDelegate((p_beforeDisplay1) => {
                        if (!p_beforeDisplay1) {
                            if (UiNotifications.ClickedButton2) {
                                IAP.charge(IAP.Type.iOSIAPUnlockLevelSet, Main.selectedSolarSystem);
                            }
                            m_shopButton.setVisibility(true);
                            m_missionSelectionScreen.m_starCounter = new StarCounter(new Vector2(Screen.width * 0.5f - 30 * Main.m_globalSizeScale, Screen.height * 0.5f - 30 * Main.m_globalSizeScale), m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine3, Main.m_fontEngineSmall);
                        }
                    }), -1, -1, -1, -1);
                }
                else
                {
                    Main.m_soundEngine.playSound(AudioStorage.get(HSound.BUTTON_SELECT_GALAXY), 1, false);
                    Main.selectedMission = i;
                    Main.m_sceneManager.changeScene(Main.m_gameScene);
                }
                break;
            }
        }
        // Cleared at the end of every execute that a popup did not cut short.
        ControllerMapping.resetInput = false;
        
    }

    public override void exit()
    {
        if (m_panel != null)
        {
            m_panel.destroy();
            m_panel = null;
        }
        m_centerMenu.destroy();
        m_missionSelectionScreen.destroy();
        m_shopButton.destroy();
        FTouchManager.flushTouches();
        Input.ResetInputAxes();
        // Emptied so the next enter can Add the same keys again without throwing.
        buttonDict.Clear();
    }
}
