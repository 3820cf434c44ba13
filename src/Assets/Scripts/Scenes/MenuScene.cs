/*
 * Runs the menu scene: load builds every sprite, entity and font engine the menus draw with, loads
 * the player's item prefabs, builds a wide background strip and then calls initialize to set the
 * light and camera and pick the first menu state. Each frame, updateLogic advances the state
 * machine, the entity engines and this scene's fonts, and keeps the background pinned to the
 * camera. updateVisuals refreshes the sprite engines and Main's shared font engines. load must run
 * before either update, and destroy releases everything load and initialize created.
 */
using UnityEngine;

public class MenuScene : IScene
{	
	public FSpriteEngine m_flyingRabbidSpriteEngine = null;
	public StateMachine m_stateMachine = null;
	public FEntityEngine m_bgEntityEngine = null;
	public FEntityEngine m_uiEntityEngine = null;
	public FSpriteEngine	m_uiSpriteEngine = null;
	public FSpriteEngine	m_uiSpriteEngine3 = null;
	public FSpriteEngine	m_shopSpriteEngine = null;
	public FSpriteEngine	m_planetSpriteEngine = null;
	public FSpriteEngine	m_titleScreenSpriteEngine = null;
	
	public FSpriteEngine   m_UIBackgroundSpriteEngine;
	
	public GameObject prefab_titleScreenRabbid = null;
	
	public GameObject m_menuBg = null;
	
	public GameObject m_sceneLight = null;
	
	public TitleScreenFlyingRabbid m_titleScreenFlyingRabbid = null;

	
	/// <summary>
	/// Each menu screen is one state object made when the scene is constructed, and changeState
	/// switches among these same instances.
	/// </summary>
	public IState state_mainMenu = new MainMenuState();
	public IState state_info = new InfoState();
	public IState state_controllerHelp = new MenuControllerHelpState();
	public IState state_missionSelect = new MenuMissionsSelectState();
	public IState state_solarSystemSelect = new SolarSystemsState();
	public IState state_splash = new SplashState();
	public IState state_menuGear = new MenuGearState();
	public IState state_aboutAndHelp = new AboutAndHelpState();
	public IState state_helpContent = new HelpContentState();
	
	public FFontEngine m_fontEngineSmall;
	public FFontEngine m_fontEngineBig;
	
	/// <summary>
	/// Both loading-screen helpers reset progress to zero, so each showing starts from an empty
	/// bar.
	/// </summary>
	public void showLoadingScreen()
	{
		LoadingScreen.is_ScreenOn = true;
		LoadingScreen.Curr_Progress = 0.0f;
	}
	
	public void hideLoadingScreen()
	{
		LoadingScreen.is_ScreenOn = false;
		LoadingScreen.Curr_Progress = 0.0f;
	}
	
	public   void load()
	{	
		// Built on the main camera, unlike the UI engines below, which all render through the UI
		// camera.
		m_flyingRabbidSpriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.SpriteSheetMaterial,Main.m_mainCam, 8, 600, 1024, 512, true, true);
		
		m_stateMachine = new StateMachine();
		
		m_bgEntityEngine = new FEntityEngine(50, Main.m_mainCam,0);
		
		m_uiEntityEngine = new FEntityEngine(200, Main.m_uiCam, 8);
		// The UI entity engine is handed to UiNotifications here, so notifications can only be
		// shown after load has run.
		UiNotifications.setEntityEngine(m_uiEntityEngine);
		
		m_uiSpriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.MenuSheetMaterial,Main.m_uiCam, 8, 400, 1024, 1024, false, true);
		m_planetSpriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.SolarSystemSheetMaterial,Main.m_uiCam, 8, 100, 1500, 2145, false, true );
		m_uiSpriteEngine3 = new FSpriteEngine(ResourcesDataBank.Instance.MenuSheet3Material,Main.m_uiCam, 8, 100, 1024, 1024, false, true);
		m_titleScreenSpriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.TitleScreenSheetMaterial,Main.m_uiCam, 8, 100, 2048, 2048, false, true );
		m_shopSpriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.ShopSheetMaterial,Main.m_uiCam, 8, 100, 1992, 1418, false, true);
		
		m_UIBackgroundSpriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.UiBackgroundSheetMaterial,Main.m_uiCam, 8, 500, 1024, 128, false, true, new Vector3(0,0,0.1f));
		
		// Loads the prefabs for the rocket pack, bat and hat the player currently has, before any
		// menu state needs them.
		RabbidItems.loadRocketPackPrefab(RabbidItems.getRocketItemLevel(true)); 
		RabbidItems.loadBatPrefab(RabbidItems.getBatItemLevel(true)); 
		RabbidItems.loadHatPrefab(RabbidItems.getPlayerSelectedHat()); 
		
		RabbidItems.loadUpgradeScreenRabbit();
		
		m_fontEngineSmall = new FFontEngine(ResourcesDataBank.Instance.BillyFontMaterial, 800, Main.m_uiCam, 8, false, new FCrop(0,0,0,0), 
			ResourcesDataBank.Instance.BillyFontProperties,Shader.Find("Font_bg"), true, 1.0f);
		m_fontEngineSmall.m_charSpacingScale = 1.0f;
		// The two scene fonts differ only in font material and global scale: 0.60 for the small
		// one and 0.75 for the big one.
		m_fontEngineSmall.setGlobalScale(0.60f);
		
		
		m_fontEngineBig = new FFontEngine(ResourcesDataBank.Instance.RabbidsGoHomeFontMaterial, 800, Main.m_uiCam, 8, false, new FCrop(0,0,0,0), 
			ResourcesDataBank.Instance.RabbidsGoHomeFontProperties,Shader.Find("Font_bg"), true, 1.0f);
		m_fontEngineBig.m_charSpacingScale = 1.0f;
		m_fontEngineBig.setGlobalScale(0.75f);
		
		prefab_titleScreenRabbid = Resources.Load("InGame/Characters/UpgradeRabbit/rabbid_titlescreenPrefab") as GameObject;
		
		generateMenuBg();
		m_titleScreenFlyingRabbid = new TitleScreenFlyingRabbid(Vector2.zero);
		
		
		
		FDebug.Log("Menuscene loaded");
		// initialize runs last because it uses m_stateMachine and m_menuBg, which are only set up
		// above.
		initialize();

	}
	
	
	/// <summary>
	/// Lays out seven 1024-wide tiles side by side. Integer division gives 7 / 2 = 3, so the first
	/// tile's x is -3072 and the tiles sit at -3072, -2048, … 3072, centred on x = 0. The strip is
	/// cloned into m_menuBg and the temporary engine is destroyed. Later only m_menuBg is moved and
	/// destroyed.
	/// </summary>
	void generateMenuBg()
	{
		FSpriteEngine spriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.MenuBackgroundSheetMaterial,Main.m_mainCam, 0, 30, 1024 , 1024, true,false);	
		int backgroundCount = 7;
		float menuBgXPos = - (1024 * (backgroundCount / 2));
		for(int i = 0; i < backgroundCount; i++ ) {
			FFrame frm = new FFrame(0,0,1024,1024);
			int spriteID = spriteEngine.addSprite( new Vector2(menuBgXPos,0)  , frm );
			spriteEngine.setSpriteDimensions( spriteID, 1024,1024);
			spriteEngine.setSpriteColor( spriteID, Color.white);
			menuBgXPos +=1024; 
		}
		
		m_menuBg = spriteEngine.cloneAsGameObject();
		m_menuBg.name = "Menu Background";
		spriteEngine.destroy();
	}
	
	/// <summary>
	/// The offset is only stored here. It takes effect the next time updateMenuBg runs, which
	/// happens each updateLogic.
	/// </summary>
	public void setMenuBgXOffset(float xOffset)
	{
		m_menuBgXOffset = xOffset;
	}
	
	float m_menuBgXOffset = 0f;
	void updateMenuBg()
	{
		// Keeps the background at a fixed offset from the camera, 900 units further along z. For
		// example, with the camera at (200,600,500) from initialize and an offset of 0, it sits at
		// (200,600,1400).
		m_menuBg.transform.position = Main.m_mainCamTransform.position + new Vector3(m_menuBgXOffset,0f ,900.0f);
	}
	
	public void initialize()
	{
		m_sceneLight = new GameObject("SUN");
		m_sceneLight.AddComponent("Light");
		
		m_sceneLight.light.range = 20000.0f;
		m_sceneLight.light.type = LightType.Directional;
		m_sceneLight.light.color = ToolBox.getColor(255,245,198,255);
		m_sceneLight.transform.position = new Vector3(-10000,10000,0);
		m_sceneLight.transform.rotation = Quaternion.Euler(new Vector3(10,40,50));
		m_sceneLight.light.intensity = 0.4f;
		
		Main.m_mainCamTransform.position = new Vector3(200,600,500);
		Main.UpdateCameraFarClipPlane(500);
		
		updateMenuBg();
		
		// Game end takes priority over the other flags. cameFromSplash and cameFromGameScene are
		// cleared once used, so the splash shows only on the first entry. CameFromGameEnd is not
		// cleared here, and its branch leaves the current sounds playing.
		if(Main.CameFromGameEnd) 
		{
			m_stateMachine.changeState(state_info);
		}
		else if(Main.cameFromSplash) {
			Main.m_soundEngine.removeAllSounds();
			m_stateMachine.changeState(state_splash);		// change state to splash if it is first load of the game
			Main.cameFromSplash = false;
		}
		else { 
			Main.m_soundEngine.removeAllSounds();
			if(Main.cameFromGameScene) {
				m_stateMachine.changeState(state_missionSelect);
				Main.cameFromGameScene = false;
			}
			else {
				m_stateMachine.changeState(state_solarSystemSelect);
			}
		}
		
		// play audio
		if(!Main.CameFromGameEnd)	// if the player comes from game end - don't start the music from intro
			AudioStorage.playFirstMusic(HSound.BIGBANG_MAIN_FULLMIX,HSound.CHILI_WITHOUTVOCALS_01, 1.0f, "firstMusic");
		
	}
	
	public void updateLogic()
	{
		// The state machine runs before the UI entity engine and before the background is
		// re-pinned to the camera.
		m_stateMachine.update(true);
		m_uiEntityEngine.update();
		
		updateMenuBg();
		
		m_bgEntityEngine.update();
		m_fontEngineSmall.update();
		m_fontEngineBig.update();
	}
	
	/// <summary>
	/// The scene's own font engines are updated in updateLogic. Here only Main's shared font
	/// engines are updated, alongside the sprite engines.
	/// </summary>
	public void updateVisuals()
	{
		m_uiSpriteEngine.update();
		m_uiSpriteEngine3.update();
		m_titleScreenSpriteEngine.update();
		m_shopSpriteEngine.update();
 		m_UIBackgroundSpriteEngine.update();
		m_planetSpriteEngine.update();
		Main.m_fontEngineSmall.update();
		Main.m_fontEngineBig.update();
		m_flyingRabbidSpriteEngine.update();
	}
	
	public  void destroy()
	{
		GameObject.Destroy(m_sceneLight);
		GameObject.Destroy(m_menuBg);
		
		m_stateMachine.destroy();
		m_bgEntityEngine.destroy();
		m_uiEntityEngine.destroy();
		m_uiSpriteEngine.destroy();
		m_uiSpriteEngine3.destroy();
		m_shopSpriteEngine.destroy();
		m_UIBackgroundSpriteEngine.destroy();
		m_planetSpriteEngine.destroy();
		m_titleScreenSpriteEngine.destroy();
		
		// Main's font engines belong to Main and are only cleared, while the scene's own font
		// engines are destroyed below.
		Main.m_fontEngineSmall.clear();
		Main.m_fontEngineBig.clear();
		
		m_fontEngineSmall.destroy();
		m_fontEngineBig.destroy();
		
		m_flyingRabbidSpriteEngine.destroy();
		
		m_titleScreenFlyingRabbid.destroy();
	}
	
}
