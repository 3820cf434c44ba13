/*
 * Runs the info screen. enter sets up a header bar, a credit scroller on the background entity
 * engine and the menu music, and computes start and end positions for a highlight box. execute
 * only watches for back, which returns to the main menu, and exit destroys what was created and
 * flushes touches. A helper maps the tracked country and device language to a privacy-policy
 * address.
 */
using UnityEngine;

using System.Collections.Generic;

using LitJson;

public class InfoState : State
{
	private MenuScene m_scene;

    private MenuHeaderBar m_headerBar;
	private CreditScroller m_creditsScroller;

	private MenuButton m_policyButton;
	
	private Vector2 bbSPos;
	private Vector2 bbEPos;
	
	public int m_policyButtonSymbol;

    public InfoState()
    {	
    }   

    public override void enter(IStatedObject _parent)
    {
        m_scene = Main.m_menuScene;

        m_headerBar = new MenuHeaderBar(null, true, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine3, Main.m_fontEngineSmall);
		m_creditsScroller = new CreditScroller(m_scene.m_bgEntityEngine);

    	AudioStorage.playMusic(HSound.BIGBANG_MAIN_FULLMIX, 1, "firstMusic");
		
		float scale = 0.5f;
		
		// background box used to highlight the buttons
		FFrame background = FrameData.get(SpriteFrame.PAUSE_BOX);
		FFrame background2 = FrameData.get(SpriteFrame.PAUSE_BUTTON_HIGHLIGHTED);
		
		background.flipX = true;
		background2.flipX = true;
		
		// start showing button positions
		float buttonY;
		// With half scale and global scale 1 this is y = H/2 - 24.5.
		buttonY = Screen.height*0.5f + -49 * scale * Main.m_globalSizeScale;
		// bbSPos lies one scaled box width past x = W/2 and bbEPos a tenth of a width inside it;
		// for a 100-wide frame at scale 1 these are W/2 + 50 and W/2 - 5.
		bbSPos = new Vector2(Screen.width * 0.5f + background.width * 1 * scale * Main.m_globalSizeScale, buttonY);
		bbEPos = new Vector2(Screen.width * 0.5f - background.width * 0.1f * scale * Main.m_globalSizeScale, buttonY);
		
		// ending pos
		Vector2 bbSPos2 = new Vector2(-Screen.width * 0.5f - background.width * 0.5f * scale * Main.m_globalSizeScale, buttonY);
		Vector2 bbEPos2 = new Vector2(-Screen.width * 0.5f + background.width * 0.1f * scale * Main.m_globalSizeScale, buttonY);
		
	}
	
	/// <summary>
	/// Starts from the default address and swaps in a country-suffixed one for the listed codes, so
	/// US gives the PrivacyPolicyUS query. For BE and CA the device language picks the variant (NL
	/// or FR, EN or FR); any other language, and any unlisted country, keeps the default.
	/// </summary>
	private string getPrivacyPolicyURL()
	{
		string url = "http://policy.example/?a=PrivacyPolicyDEFAULT";
		switch(MSDKTracking.Country)
		{
		case "DE":
		case "AU":
		case "CN":
		case "DK":
		case "ES":
		case "US":
		case "FI":
		case "FR":
		case "IRL":
		case "IT":
		case "JPN":
		case "NO":
		case "NL":
		case "PL":
		case "UK":
		case "SE":
			url = "http://policy.example/?a=PrivacyPolicy" + MSDKTracking.Country;
			break;
		case "BE":
			if(MSDK.DeviceLanguageCode() == "NL")
			{
				url = "http://policy.example/?a=PrivacyPolicyNLBE";
			}else if(MSDK.DeviceLanguageCode() == "FR"){
				url = "http://policy.example/?a=PrivacyPolicyFRBE";
			}
			break;
		case "CA":
			if(MSDK.DeviceLanguageCode() == "EN")
			{
				url = "http://policy.example/?a=PrivacyPolicyENCA";
			}else if(MSDK.DeviceLanguageCode() == "FR"){
				url = "http://policy.example/?a=PrivacyPolicyFRCA";
			}
			break;
		}
		return url;

	}

    public override void execute()
	{
		if (m_headerBar.m_backButton.wasReleased || Main.BACK_KEY_PRESSED || ControllerMapping.isControllerBackKeyPressed)
		{
			Main.BACK_KEY_PRESSED = false;
			m_scene.m_stateMachine.changeState(m_scene.state_mainMenu);
		}
	}

    public override void exit()
	{
		// Null checks let exit run even when the policy button or scroller was never made; the
		// header bar is destroyed unchecked because enter always creates it.
		if(m_policyButton != null){
			m_policyButton.destroy();
		}
		m_policyButton = null;
		
		m_headerBar.destroy();

		if(m_creditsScroller != null)
		{
			m_creditsScroller.destroy();
		}
		
		FTouchManager.flushTouches();
	}
	
	private static Dictionary<string, int> s_lookup;
}
