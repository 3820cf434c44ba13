/*
 * Shows a help text screen: enter splits one localized string into lines and lays each out in its
 * own font engine. execute returns to the main menu on back and updates the text each frame, and
 * exit releases the header bar and font engine.
 */
using UnityEngine;

public class HelpContentState : State
{	
	private MenuScene m_scene;
	private MenuHeaderBar m_headerBar;
	private FFontEngine m_fontEngine;

    public HelpContentState()
    {	
    }   

	public override void enter(IStatedObject _parent)
	{
		m_scene = Main.m_menuScene;
		m_headerBar = new MenuHeaderBar(null, true, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine3, Main.m_fontEngineSmall);

		m_fontEngine = new FFontEngine(ResourcesDataBank.Instance.ChineseFontMaterial, 1000, Main.m_uiCam, 8, false, new FCrop(0,0,0,0), ResourcesDataBank.Instance.ChineseFontProperties);
		m_fontEngine.m_charSpacingScale = 1;
		m_fontEngine.setGlobalScale(0.6f);

		Vector2 p = new Vector2(-225 * Main.m_globalSizeScale, Screen.height * 0.5f - 60 * Main.m_globalSizeScale);
		// Each '\n'-separated line becomes its own string, stepped 16 scaled units down, so at
		// scale 1 line i is at H/2 - 60 - 16i.
		string[] lines = Strings.get(StringID.HELP_CONTENT_EGAME).Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			int id = m_fontEngine.createString(lines[i], p, 0.47f * Main.m_globalSizeScale, FAlign.LEFT, FAlign.TOP);
			m_fontEngine.setStringColor(id, Color.white);
			p.y -= 16 * Main.m_globalSizeScale;
		}
		m_fontEngine.update();
	}

	public override void execute()
	{
		if (m_headerBar.m_backButton.wasReleased || Main.BACK_KEY_PRESSED || ControllerMapping.isControllerBackKeyPressed)
		{
			Main.BACK_KEY_PRESSED = false;
			m_scene.m_stateMachine.changeState(m_scene.state_mainMenu);
		}
		m_fontEngine.update();
	}

	public override void exit()
	{
		m_headerBar.destroy();
		// The font engine is destroyed without a null check, so exit relies on enter having run
		// first.
		m_fontEngine.destroy();
		m_fontEngine = null;
		FTouchManager.flushTouches();
	}
}
