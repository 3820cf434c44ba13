/*
 * A menu screen that shows one full-screen controller help picture in the player's current
 * language, under a header bar whose back button returns to the main menu. On entering, it builds
 * the header, starts the menu music and renders the localized material into a standalone
 * GameObject through a throwaway sprite engine. Each frame, execute watches for back input and
 * keeps that object 900 units in front of the main camera. On leaving, it destroys the image and
 * header and resets touch and controller input so the next state starts without leftover presses.
 */
using UnityEngine;

public class MenuControllerHelpState : State
{
    MenuScene m_scene;
    MenuHeaderBar m_headerBar;
    GameObject m_controllerImage;
 
    public MenuControllerHelpState() {

    }
    
    public override void enter(IStatedObject _parent)
    {
        m_scene = Main.m_menuScene;
        m_headerBar = new MenuHeaderBar(null, true, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine3, Main.m_fontEngineSmall);
        AudioStorage.playMusic(HSound.BIGBANG_MAIN_FULLMIX, 1, "firstMusic", false);
        generateControllerHelp();
    }
    
    
    private void generateControllerHelp() {
        // The 1024x1024 engine is only a builder: sprites are laid out in it, copied into a
        // GameObject, and the engine is destroyed at the end of this method.
        FSpriteEngine helpEngine = new FSpriteEngine( getHelpMaterial(), Main.m_mainCam, 0, 30, 1024, 1024, true, false, Shader.Find("Transparent"));
        int frameCount = 1;
        // With frameCount 1, the integer division 1/2 is 0, so xPos starts at 0 and the single
        // sprite sits at the origin. With 3 frames it would start at -1024, centering the strip.
        float xPos = - 1024 * (frameCount / 2);
        for (int i = 0; i < frameCount; i++) {
            int sprite0 = helpEngine.addSprite(new Vector3(xPos, 0), new FFrame(0, 0, 1024, 1024));
            helpEngine.setSpriteDimensions(sprite0, 1024, 1024);
            helpEngine.setSpriteColor(sprite0, Color.white);
            xPos += 1024;
        }

        // Only the clone survives this method; exit destroys it.
        this.m_controllerImage = helpEngine.cloneAsGameObject();
        
        m_controllerImage.name = "ControllerImage";
        helpEngine.destroy();
    }
    
    private Material getHelpMaterial() {
        switch (Strings.currentLanguage) {
            // The default label shares the English branch, so any language without its own case
            // gets the EN material.
            case Language.En: 
            default:
                return Resources.Load("Tutorial/ControllerHelp/ControllerHelpMaterial_EN") as Material;
            case Language.Fr:
                return Resources.Load("Tutorial/ControllerHelp/ControllerHelpMaterial_FR") as Material;
            case Language.It:
                return Resources.Load("Tutorial/ControllerHelp/ControllerHelpMaterial_IT") as Material;
            case Language.Ge:
                return Resources.Load("Tutorial/ControllerHelp/ControllerHelpMaterial_GE") as Material;
            case Language.Sp:
                return Resources.Load("Tutorial/ControllerHelp/ControllerHelpMaterial_SP") as Material;
            case Language.Br:
                return Resources.Load("Tutorial/ControllerHelp/ControllerHelpMaterial_BR") as Material;
            case Language.CHI:
                return Resources.Load("Tutorial/ControllerHelp/ControllerHelpMaterial_CHI") as Material;
            case Language.JPN:
                return Resources.Load("Tutorial/ControllerHelp/ControllerHelpMaterial_JPN") as Material;
            case Language.KOR:
                return Resources.Load("Tutorial/ControllerHelp/ControllerHelpMaterial_KOR") as Material;
            case Language.RUS:
                return Resources.Load("Tutorial/ControllerHelp/ControllerHelpMaterial_RUS") as Material;
        }
    }
    
    public override void execute()
    {
		// The header's back button, the device back key and the controller back key all return to
		// the main menu. BACK_KEY_PRESSED is cleared so the main menu does not act on the same
		// press.
		if (m_headerBar.m_backButton.wasReleased || Main.BACK_KEY_PRESSED || ControllerMapping.isControllerBackKeyPressed) {
			Main.BACK_KEY_PRESSED = false;
            m_scene.m_stateMachine.changeState(m_scene.state_mainMenu);
        }
        
        // Repositioned every frame, so the image follows the camera instead of staying where it
        // was created.
        m_controllerImage.transform.position = Main.m_mainCamTransform.position + new Vector3(0, 0, 900);
    }

    public override void exit()
    {
        GameObject.Destroy(m_controllerImage);
        m_headerBar.destroy();
        // Raises the shared resetInput flag, which the selection states in this document clear at
        // the end of each of their execute calls.
        ControllerMapping.resetInput = true;
        FTouchManager.flushTouches();
    }
}
