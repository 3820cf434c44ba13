/*
 * Shows the About screen: a column of localized text lines drawn by its own font engine, a header
 * bar with a back button, and a redeem button that restores pending purchases. enter builds
 * everything once, execute polls the buttons and updates both engines each frame, and exit
 * releases them. A redeem run reads the saved pending-order list and checks the orders one at a
 * time. Each check is asynchronous, so onCheckOrderFailed or onCheckOrderSuccessed must be called
 * back to move on. The shared isCheckingRedeem flag blocks leaving the screen until the run ends
 * with a toast.
 */
using UnityEngine;
using System;
using LitJson;
using System.Collections.Generic;
using System.Text;
using Mogenplus;

public class AboutAndHelpState : State
{
	private MenuScene m_scene;
	
	private MenuHeaderBar m_headerBar;
	/// <summary>
	/// Sprite engine owned by this state for the redeem button, created in enter and destroyed in
	/// exit.
	/// </summary>
	private FSpriteEngine m_shopSpriteEngine;
		
	private FFontEngine				m_fontEngine;
	private int m_textEntityId = -1;
	public AboutAndHelpState()
	{
    }
	
	public override void enter(IStatedObject _parent)
	{
		m_scene = Main.m_menuScene;
		
		m_headerBar = new MenuHeaderBar(null, true, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine3, Main.m_fontEngineSmall);
		
		AudioStorage.playMusic(HSound.BIGBANG_MAIN_FULLMIX, 1, "firstMusic");
		
		m_shopSpriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.ShopSheetMaterial, Main.m_uiCam, 8, 100, 1992, 1418, false, true);
		
		m_fontEngine = new FFontEngine(ResourcesDataBank.Instance.ChineseFontMaterial, 1000, Main.m_uiCam, 8, false, new FCrop(0,0,0,0), ResourcesDataBank.Instance.ChineseFontProperties);
		m_fontEngine.m_charSpacingScale = 1;
		m_fontEngine.setGlobalScale(0.6f);

		// Negative because lines stack downward: at scale 1 each step lowers the next line by 16
		// units.
		float moveDownDistance = -16 * Main.m_globalSizeScale; // distance to move down next text
		
		Vector2 p = new Vector2(-225 * Main.m_globalSizeScale, Screen.height * 0.5f - 50 * Main.m_globalSizeScale);
		Color c = Color.white;

		float sc = 0.47f * Main.m_globalSizeScale;
		int id = m_fontEngine.createString(Strings.get(StringID.ABOUT_NAME), p, sc, FAlign.LEFT, FAlign.TOP);
		m_fontEngine.setStringColor(id, c);

		p.y += moveDownDistance;
		id = m_fontEngine.createString(Strings.get(StringID.ABOUT_TYPE), p, sc, FAlign.LEFT, FAlign.TOP);
		m_fontEngine.setStringColor(id, c);

		p.y += moveDownDistance;
		id = m_fontEngine.createString(Strings.get(StringID.ABOUT_DEVELOPER), p, sc, FAlign.LEFT, FAlign.TOP);
		m_fontEngine.setStringColor(id, c);

		p.y += moveDownDistance;
		id = m_fontEngine.createString(Strings.get(StringID.ABOUT_PUBLISHER), p, sc, FAlign.LEFT, FAlign.TOP);
		m_fontEngine.setStringColor(id, c);

		p.y += moveDownDistance;
		id = m_fontEngine.createString(Strings.get(StringID.ABOUT_MAIL), p, sc, FAlign.LEFT, FAlign.TOP);
		m_fontEngine.setStringColor(id, c);

		p.y += moveDownDistance;
		id = m_fontEngine.createString(Strings.get(StringID.ABOUT_TEL), p, sc, FAlign.LEFT, FAlign.TOP);
		m_fontEngine.setStringColor(id, c);

		p.y += moveDownDistance;
		id = m_fontEngine.createString(Strings.get(StringID.ABOUT_COPYRIGHT), p, sc, FAlign.LEFT, FAlign.TOP);
		m_fontEngine.setStringColor(id, c);

		// Extra gap of 3.8 steps before the version block, so at scale 1 the version line is at
		// H/2 - 206.8.
		p.y += moveDownDistance * 3.8f;
		id = m_fontEngine.createString(Strings.get(StringID.ABOUT_VERSION), p, sc, FAlign.LEFT, FAlign.TOP);
		m_fontEngine.setStringColor(id, c);

		p.y += moveDownDistance;
		id = m_fontEngine.createString(Strings.get(StringID.ABOUT_MORE_VALDEMEX), p, sc, FAlign.LEFT, FAlign.TOP);
		m_fontEngine.setStringColor(id, c);

		p.y += moveDownDistance;
		id = m_fontEngine.createString(Strings.get(StringID.ABOUT_VALDEMEX_WEIXIN), p, sc, FAlign.LEFT, FAlign.TOP);
		m_fontEngine.setStringColor(id, c);

		p.y += moveDownDistance;
		id = m_fontEngine.createString(Strings.get(StringID.ABOUT_VALDEMEX_WEIBO), p, sc, FAlign.LEFT, FAlign.TOP);
		m_fontEngine.setStringColor(id, c);

		p.y += moveDownDistance;
		// One and a half steps before the help text puts it at H/2 - 278.8 at scale 1; the button
		// below is placed from this final y.
		p.y += moveDownDistance * 0.5f;
		id = m_fontEngine.createString(Strings.get(StringID.PAYMENT_HELP), p, 0.47f * Main.m_globalSizeScale, FAlign.LEFT, FAlign.TOP);
		m_fontEngine.setStringColor(id, Color.white);

		FFrame yellowButtonFrame = FrameData.get(SpriteFrame.SHOP_CATEGORY_BUTTON_YELLOW);
		// The button is drawn at half scale and centered, so subtracting a quarter of the frame
		// width puts its right edge at 250 scaled units; it sits 13 scaled units below the help
		// line.
		Vector2 menuButtonPos = new Vector2(250 * Main.m_globalSizeScale - yellowButtonFrame.width * Main.m_globalSizeScale * 0.5f * 0.5f, p.y - 13 * Main.m_globalSizeScale);
		
		
		m_redeemCodeButton = new MenuButton(yellowButtonFrame, menuButtonPos,0.5f, m_scene.m_uiEntityEngine, m_shopSpriteEngine, FAlign.CENTER, FAlign.CENTER, false);
		m_redeemCodeButton.addText(Strings.get(StringID.REDEEM_CODE), new Vector2(13, -6) * Main.m_globalSizeScale, 0.75f * Main.m_globalSizeScale, m_fontEngine);
		m_redeemCodeButton.setTextColor(Color.white);
		m_redeemCodeButton.scaleTouchAreaBy(0.6f);
		
		
		m_shopSpriteEngine.update();
		m_fontEngine.update();
	}
	
	public override void execute()
	{
		// Redeem is offered only when the set-top-box flag is off; the controller's R1 key acts
		// like releasing the button.
		if(!Main.isAmazonSetTopBox && m_redeemCodeButton != null)
		{
			if(m_redeemCodeButton.wasReleased || ControllerMapping.isKeyDown("buttonR1", true)){
				checkRedeem();
			}
		}

		if (m_headerBar.m_backButton.wasReleased || Main.BACK_KEY_PRESSED || ControllerMapping.isControllerBackKeyPressed)
		{ 
			// Back is ignored during a redeem run, and BACK_KEY_PRESSED stays set, so a back press
			// made mid-run takes effect on the first frame after the run ends.
			if(!isCheckingRedeem)
			{
				Main.BACK_KEY_PRESSED = false;
				m_scene.m_stateMachine.changeState(m_scene.state_mainMenu);
			}
		}
		
		m_shopSpriteEngine.update();
		m_fontEngine.update();
	}

	public override void exit()
	{
		if(m_redeemCodeButton != null){
			m_redeemCodeButton.destroy();
		}
		m_redeemCodeButton = null;
		
		m_headerBar.destroy();
		
		if(m_fontEngine != null)
		{
			m_fontEngine.destroy();
		}
		m_fontEngine = null;
		
		if(m_shopSpriteEngine != null)
		{
			m_shopSpriteEngine.destroy();
		}
		m_shopSpriteEngine = null;
		
		FTouchManager.flushTouches();
		
		// Cleared so a later visit starts with back navigation enabled.
		isCheckingRedeem = false;
		
	}
	
	#region redeem code
	
	public bool isCheckingRedeem
	{
		get
		{ 
			return _isCheckingRedeem;
		}
		set
		{
			_isCheckingRedeem = value;
		}		
	}
	
	
	private MenuButton m_redeemCodeButton;
	
	private bool _isCheckingRedeem = false;
	
	private bool foundLostOrder = false;
	
	private string[] orders;
	private string currentCheckOrder;
	
	
	/// <summary>
	/// Pops the first entry of orders into currentCheckOrder, or sets it to null when none remain;
	/// orders must already have been set by checkRedeem. For "a|b" the first call gives "a" and
	/// leaves ["b"].
	/// </summary>
	private void getOrder()
	{
		if(orders.Length > 0)
		{
			currentCheckOrder = orders[0];
			List<string> l = new List<string>(orders);
			l.RemoveAt(0);
			orders = l.ToArray();
		}else{
			currentCheckOrder = null;
		}
	}
	
	/// <summary>
	/// Starts a restore run. Pending orders are kept under the PlayerPrefs key "PenddingOrders" as
	/// one "|"-separated string, and the split drops empty entries. With no stored list, the toast
	/// shows at once.
	/// </summary>
	private void checkRedeem(){
		
		isCheckingRedeem = true;
		
		String penddingOrders = "";
		
		if (PlayerPrefs.HasKey("PenddingOrders")){
			penddingOrders = PlayerPrefs.GetString("PenddingOrders");
			
			Debug.Log ("penddingOrders: " + penddingOrders);
		}
		
		foundLostOrder = false;
				
		if(penddingOrders.Length > 0)
		{
			orders = penddingOrders.Split(new string[]{"|"}, StringSplitOptions.RemoveEmptyEntries);
			checkNextOrder();
		}else
		{
			showToast();
		}
	}
	
	private void showToast()
	{
		// 0 means at least one order was restored in this run and 1 means none; clearing the flag
		// ends the run and re-enables back.
		Main.showToast(foundLostOrder ? 0 : 1);
		isCheckingRedeem = false;
	}
	
	/// <summary>
	/// Advances the run. Once the list is exhausted it shows the toast; otherwise it starts the
	/// status check for the current order and waits for one of the two callbacks. Zero-length
	/// entries are skipped by recursion.
	/// </summary>
	private void checkNextOrder()
	{
		getOrder();
		
		Debug.Log ("currentCheckOrder:" + currentCheckOrder);
		if(currentCheckOrder == null)
		{
			showToast();
			return;
		}
		if(currentCheckOrder.Length > 0)
		{
			MMPluginAndroid.checkChargeStatus(currentCheckOrder);
		}else{
			checkNextOrder();
		}
	}
	
	/// <summary>
	/// Callback for a check that did not confirm the charge; the run simply moves on to the next
	/// order.
	/// </summary>
	public void onCheckOrderFailed(){
		checkNextOrder();
	}
	
	/// <summary>
	/// Callback for a confirmed charge. The order id must split on "-" into at least three chunks:
	/// the second an IAP type number, the third a quantity. For example, "x-3-5" grants type 3 with
	/// quantity 5. int.Parse throws on a non-numeric chunk.
	/// </summary>
	public void onCheckOrderSuccessed(){
		
		foundLostOrder = true;
		
		string orderId = currentCheckOrder;
		
		Debug.Log ("redeem: " + orderId);
		
		string[] chunks = orderId.Split(new string[]{"-"}, StringSplitOptions.RemoveEmptyEntries);
		
		IAP.Type iapType = (IAP.Type)int.Parse(chunks[1]);
		int quantity = int.Parse(chunks[2]);
		
		
		Debug.Log ("type: " + chunks[1]);
		Debug.Log ("quantity: " + chunks[2]);

		// Tracks and grants the purchase before the id is passed to IAP.removeOrderId and the next
		// order is checked.
		Main.chargeTracking((int)iapType, currentCheckOrder, "Restore Purchase");
		
		Main.instance.applyDeal(iapType, quantity);
		
		IAP.removeOrderId(currentCheckOrder);
		
		checkNextOrder();
	}
	
	#endregion
}
