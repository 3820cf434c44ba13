/*
 * Boots the game, holds its shared global state and routes the main per-frame loop. Start disables
 * the component and runs InitializationCoroutine, which sets up language, screen scale, cameras,
 * sound, fonts and saved options, then opens the menu scene and re-enables the component. From
 * then on, Update reads controller and back-key input and drives visuals, while game logic ticks
 * in FixedUpdate, or in Update while gamePaused is set. The pause, focus and quit callbacks keep
 * session, menu, shop and mission play times in MSDKTracking and save options. Purchase callbacks
 * log the charge, show a toast and grant coins or unlock missions through the same PlayerPrefs
 * keys used at startup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON;
using Ionic.Zlib;
using System.Xml.Serialization;
using Mogenplus;

/// <summary>
/// Most of the game's shared state is exposed as static fields here, so other code reaches it
/// without holding a reference to this component.
/// </summary>
public class Main : MonoBehaviour
{
	public bool AdminMode
	{
		get
		{
			return m_adminMode;
		}
	}

	public bool DemoMode
	{
		get
		{
			return m_demoMode;
		}
	}

	/// <summary>
	/// Searches the scene on every call; if no Main exists the cast gives null and reading DemoMode
	/// throws.
	/// </summary>
	public static bool IsDemoModeEnabled()
	{
		return (FindObjectOfType(typeof(Main)) as Main).DemoMode;
	}

    private bool m_adminMode = false;
	private bool m_demoMode = false;
	/// <summary>
	/// Coin amount granted after options are reset when demo mode is on.
	/// </summary>
	private int m_demoModeCoins = 1000000;

    public static string ingameDynamicStoreUrl;
    public static SimpleJSON.JSONNode s_prizesInformations = null;
    public static bool s_isIAPInitialized = false;
    public static bool s_isIAPRestricted = false;
    public static bool s_isLastLevelUnlocked = false;
    /// <summary>
    /// Scratch value reused by the pause and quit handlers to carry each computed duration into
    /// several MSDKTracking totals.
    /// </summary>
    public static TimeSpan timeDifference = TimeSpan.Zero;
    public static int leaderBoardToShow;
    public static string urlSwitcherPortal = "google";
    public static string DynamicStoreUrlPortal = "android";
    
    public static bool isIPad = false;
    public static bool anyButtonPressed = false;
    public static bool anySliderValueChanged = false;
    public static bool BACK_KEY_PRESSED = false;
    public static int globalTicks = 0;

    // Scenes.
    public static GameScene m_gameScene = new GameScene();
	public static MenuScene m_menuScene = new MenuScene();

    public static bool cameFromSplash = false;
    public static bool cameFromGameScene = false;
    public static bool gamePaused = false;
    public static bool importantDataLoaded = false;
    private static bool s_cameFromGameEnd = false;
    public static bool CameFromGameEnd
    {
        get
        {
            return s_cameFromGameEnd;
        }
    }

    public static int selectedSolarSystem;
    public static int selectedMission;
    public static Vector2 xpBarPos;

    /// <summary>
    /// Not cached, so each access does a full scene search and gives null when no Main is present.
    /// </summary>
    public static Main instance
    {
        get
        {
            return FindObjectOfType(typeof(Main)) as Main;
        }
    }

    public static FFontEngine m_fontEngineSmall;
    public static FFontEngine m_fontEngineBig;

    public static GameObject prefab_space;
    public static FSpriteEngine m_shortCutSpriteEngine;

    public static string FPS_COUNT_STRING;
    /// <summary>
    /// These four fields feed the debug-build FPS counter in Update, which averages over windows of
    /// updateInterval seconds.
    /// </summary>
    private float updateInterval = 0.5f;
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    public static Camera m_mainCam;
    public static Transform m_mainCamTransform;
    public static Camera m_uiCam;
    public static Camera m_missionCompleteCam;

    public static SceneManager m_sceneManager;

    public static float m_globalSizeScale;
    public static float m_realGlobalScale;

    public static FSoundEngine m_soundEngine;

    private int m_defaultQualityLevel = 2;

    private bool isControllerConnected = false;

    /// <summary>
    /// Remembers the last pause state, so session stop and start events are sent once per
    /// transition when focus loss and pause both arrive.
    /// </summary>
    private static bool isAppPaused = false;

    public void blockControllerInputs()
    {
        ControllerMapping.blockInputs = true;
    }

    public void allowControllerInputs()
    {
        ControllerMapping.blockInputs = false;
    }

    private float cumFrameTime = 0;
    private bool needResetCount = false;

    public static bool isAmazonSetTopBox = false;

    public static bool enableAdColony = false;

    /// <summary>
    /// Losing focus is handled exactly like a pause, and regaining it like a resume, by inverting
    /// the flag.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        StartCoroutine(OnApplicationPause(!focus));
    }

    /// <summary>
    /// Both branches of the tracking block depend on m_sceneManager, so nothing is tracked before
    /// initialization has created it; the platform calls in the second half still run.
    /// </summary>
    public IEnumerator OnApplicationPause(bool pause)
    {
        if (m_sceneManager != null)
        {
            ControllerMapping.resetInput = true;
            // Fetched up front because the in-game check below calls isPauseEnabled on it.
            GameState currentInGameState = m_gameScene.state_game as GameState;

            if (pause)
            {
                // While a gear state of either scene is current, time since entering the shop is
                // added to all three shop totals.
                if (MSDKTracking.isInSession && m_menuScene != null)//added new for second time visitin shopscene timespent pausetime issue
                {
                    if (m_menuScene.m_stateMachine.getCurrentState() == m_menuScene.state_menuGear || (m_gameScene != null && m_gameScene.m_stateMachine != null && m_gameScene.m_stateMachine.getCurrentState() == m_gameScene.state_inGameGear))
                    {

                        Main.timeDifference = MSDKTracking.calculateTimeSpentInShop();
                        MSDKTracking.timeSpentInShop += Main.timeDifference;
                        MSDKTracking.shopTime += Main.timeDifference;
                        MSDKTracking.totalShopTime += Main.timeDifference;
                    }
                }

                // An active, pausable mission has its elapsed time banked, the menu clock
                // restarted, and a real pause scheduled.
                if (m_sceneManager.getCurrentScene() == m_gameScene
                    && !gamePaused
                    && m_gameScene.m_stateMachine.getCurrentState() == m_gameScene.state_game 
                    && currentInGameState.isPauseEnabled())
                {
                    Main.timeDifference = MSDKTracking.calculateMissionTime();
                    MSDKTracking.MissionTime += Main.timeDifference;
                    MSDKTracking.levelsTime += Main.timeDifference;
                    MSDKTracking.totalLevelsTime += Main.timeDifference;
                    MSDKTracking.enteredInMenuTime = System.DateTime.Now;
                    Main.timeDifference = MSDKTracking.calculateTotalMenuTime();
                    MSDKTracking.menuTime += Main.timeDifference;
                    MSDKTracking.totalMenuTime += Main.timeDifference;

                    // Delayed by 0.2 s; pauseGame then picks between the pause state and a mission
                    // reset.
                    Invoke("pauseGame", 0.2f);

                }
                else if (MSDKTracking.isInSession && MSDKTracking.enteredInMenu)
                {

                    Main.timeDifference = MSDKTracking.calculateTotalMenuTime();
                    MSDKTracking.menuTime += Main.timeDifference;
                    MSDKTracking.totalMenuTime += Main.timeDifference;
                }

                // Session and lifetime totals are always recomputed from their three parts, so
                // each part must be updated before these lines.
                MSDKTracking.SessionPlaytime = MSDKTracking.levelsTime + MSDKTracking.shopTime + MSDKTracking.menuTime;
                MSDKTracking.totalTimePlayed = MSDKTracking.totalLevelsTime + MSDKTracking.totalShopTime + MSDKTracking.totalMenuTime;
                // Skipped when already paused, so a focus loss followed by a pause sends only one
                // stop event.
                if (!isAppPaused)
                    MSDKTracking.logEvent_STOP_SESSION();


                // Guarded by importantDataLoaded, so a pause during loading does not overwrite
                // saved options.
                saveImportantData();

            }
            else
            {
                // Waits one frame before resetting the timers on resume.
                yield return null;

                if (MSDKTracking.isInSession)
                {
                    // Per-session counters restart at zero and every start timestamp moves to now,
                    // so time spent in the background is never counted.
                    MSDKTracking.menuTime = TimeSpan.Zero;
                    MSDKTracking.shopTime = TimeSpan.Zero;
                    MSDKTracking.levelsTime = TimeSpan.Zero;
                    MSDKTracking.firstLaunchTime = System.DateTime.Now;
                    MSDKTracking.enteredInMenuTime = System.DateTime.Now;
                    MSDKTracking.firstTimeMissionStart = System.DateTime.Now;
                    //added new for second time visitin shopscene timespent pausetime issue
                    if (m_menuScene != null && m_menuScene.m_stateMachine != null && 
                        (m_menuScene.m_stateMachine.getCurrentState() == m_menuScene.state_menuGear || (m_gameScene != null && m_gameScene.m_stateMachine != null && m_gameScene.m_stateMachine.getCurrentState() == m_gameScene.state_inGameGear)))
                    {
                        MSDKTracking.enteredTimeInShop = System.DateTime.Now;
                    }

                    if (isAppPaused) // send this event only when the application is launched in background
                        MSDKTracking.logEvent_START_SESSION();
                }
            }
        }
              

        // This half runs even before the scene manager exists.
        if (pause)
        {
            FDebug.Log("Application paused");

            if (Config.mobileSDKInitialized)
            {
                MSDK.msdk_Pause();
            }
        }
        else
        {
            FDebug.Log("Application resumed");

            if (Config.mobileSDKInitialized)
            {
                MSDK.msdk_Resume();
                // Get the coupons and other data
                if (s_prizesInformations == null)
                {
                    // Restarts the store download only if no prize data has arrived yet; stopping
                    // by name first prevents two copies running at once.
                    StopCoroutine("DynamicStoreInitializationCoroutine");
                    StartCoroutine("DynamicStoreInitializationCoroutine");
                }

                // if we lost internet connection before or just at launch
                if (Config.mobileSDKInitialized && !s_isIAPInitialized)
                    InAppPurchasesManager.Instance.InitializeInAppPurchases();
            }
        }
        // Set last, so the checks above still see the state from before this call.
        isAppPaused = pause;
    }

    /// <summary>
    /// Runs from the Invoke scheduled on pause.
    /// </summary>
    private void pauseGame()
    {
        // Cancels any other queued pauseGame calls, so several pauses in quick succession act
        // once.
        CancelInvoke("pauseGame");
        GameState iGameState = m_gameScene.state_game as GameState;
        // Opens the pause state only when the pause button is shown and the character has been
        // launched or its jump triggered; otherwise the mission is reset.
        if (iGameState.m_pauseButton.active && (m_gameScene.m_flyingRabbid.m_hasBeenLaunched || m_gameScene.m_flyingRabbid.HasJumpedBeenTriggered))
            m_gameScene.m_stateMachine.changeState(m_gameScene.state_pause);
       else
            iGameState.resetMission();   
    }

    /// <summary>
    /// Same decision as pauseGame, applied at once and without the isPauseEnabled check.
    /// </summary>
    public static void ForcePauseGame()
    {
        if (m_sceneManager.getCurrentScene() == m_gameScene
                    && !gamePaused
                    && m_gameScene.m_stateMachine.getCurrentState() == m_gameScene.state_game)
        {
            GameState iGameState = m_gameScene.state_game as GameState;
            if (iGameState.m_pauseButton.active && (m_gameScene.m_flyingRabbid.m_hasBeenLaunched || m_gameScene.m_flyingRabbid.HasJumpedBeenTriggered))
                m_gameScene.m_stateMachine.changeState(m_gameScene.state_pause);
            else
                iGameState.resetMission();
        }
    }

    /// <summary>
    /// Banks the final menu time, recomputes the totals, ends the session and shuts down the SDK
    /// before saving.
    /// </summary>
    public void OnApplicationQuit()
    {
        timeDifference = MSDKTracking.calculateTotalMenuTime();
        MSDKTracking.menuTime += timeDifference;
        MSDKTracking.totalMenuTime += timeDifference;
        MSDKTracking.SessionPlaytime = MSDKTracking.levelsTime + MSDKTracking.shopTime + MSDKTracking.menuTime;
        MSDKTracking.totalTimePlayed = MSDKTracking.totalLevelsTime + MSDKTracking.totalShopTime + MSDKTracking.totalMenuTime;
        MSDKTracking.logEvent_STOP_SESSION();
        MSDK.msdk_Uninit();
        saveImportantData();
        FDebug.Log("Application quit.");
        
    }

    public static void saveImportantData()
    {
        // If the player quits before everything is loaded, we don't need to save.
        if (importantDataLoaded)
            Options.save();
    }

	/// <summary>
	/// Unity entry point; the real setup is spread over frames in InitializationCoroutine.
	/// </summary>
	void Start()
	{
        Analytics.init();
		FDebug.Log("Admin mode is " + (m_adminMode ? "on" : "off"));

        Debug.Log("Device Name " + SystemInfo.deviceModel);

		// Set global parameters needed for later
        UnityEngine.QualitySettings.SetQualityLevel(m_defaultQualityLevel);
		// Keeps Update and FixedUpdate from running until the scene manager exists; coroutines
		// keep running on a disabled component. It also triggers OnDisable, so charge callbacks
		// stay unregistered until initialization sets enabled back to true.
		enabled = false;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Coroutine to avoid the ANR
        StartCoroutine("InitializationCoroutine");
        // Runs alongside initialization and does not block it.
        StartCoroutine("DynamicStoreInitializationCoroutine");
	}

    /// <summary>
    /// Polls every frame until there is a connection, then makes two requests: one for a
    /// configuration that names the store address, then one to that address for prize data.
    /// </summary>
    private IEnumerator DynamicStoreInitializationCoroutine()
    {
        while (!MSDKTracking.hasInternet())
            yield return null;
        // Cleared first, so null always means no prize data is loaded yet; OnApplicationPause
        // relies on this to decide whether to retry.
        s_prizesInformations = null;
        FDebug.Log("Trying to connect to urlSwitcher" + MSDKTracking.getAppVersion());
        WWW urlSwitcherWww = new WWW("https://gamecfg.example/?product=181&portal=" + Main.urlSwitcherPortal +
            "&version=" + MSDKTracking.getAppVersion() + "&gzip=off");
        while (!urlSwitcherWww.isDone)
            yield return null;
        // A failed request is only logged; parsing is still tried on whatever text came back.
        if (urlSwitcherWww.error != null)
            FDebug.LogError("Unable to connect to urlSwitcher: " + urlSwitcherWww.error);

        SimpleJSON.JSONNode urlSwitcher = null;

        try
        {
            urlSwitcher = SimpleJSON.JSON.Parse(urlSwitcherWww.text);
        }
        catch (Exception e)
        {
            FDebug.LogError(e.Message);
        }

        if(urlSwitcher != null)
        {
            // The JSON key "ingame_dynamic_store" gives the base address; product and portal are
            // added as query parameters.
            ingameDynamicStoreUrl = (string)urlSwitcher["ingame_dynamic_store"];

            Debug.Log("@@@@@@@@@@@@@@ kiro dynamic store url " + ingameDynamicStoreUrl);

            WWW ingameDynamicStoreUrlWww = new WWW(ingameDynamicStoreUrl + "?product=181&portal=" + Main.urlSwitcherPortal);
            
            while (!ingameDynamicStoreUrlWww.isDone)
                yield return null;

            try
            {
                s_prizesInformations = SimpleJSON.JSON.Parse(ingameDynamicStoreUrlWww.text);

                // Listeners are told only after the new data has been parsed; a parse error is
                // logged and skips the notification.
                GameDataBank.Instance.PrizesConfiguration.OnPrizesInformationsUpdated();
            }
            catch (Exception e)
            {
                FDebug.LogError(e.Message);
            }
        }
    }

    /// <summary>
    /// The order of steps matters: cameras come before the fonts that render through m_uiCam, and
    /// options are loaded before the sound mute state is applied.
    /// </summary>
    private IEnumerator InitializationCoroutine()
    {
        Debug.Log("RKN Language ....... 111111111 " + Application.systemLanguage);
        SystemUtils.Instance.Initialize();
        FxDataBank.Instance.OnApplicationStarted();
        string language = null;
        // Reads the device language code through the Java Locale class, so this path needs
        // Android.
        AndroidJavaClass jcls = new AndroidJavaClass("java/util/Locale");
        AndroidJavaObject jobj = jcls.CallStatic<AndroidJavaObject>("getDefault");
        language = jobj.Call<string>("getLanguage");
        Debug.Log("RKN Language jniiiii  ....... " + language);

        Debug.Log("RKN Language ....... " + Application.systemLanguage);
        int languageId;
        // Bare codes and region-qualified codes map to the same language; any other code falls
        // back to English.
        switch (language)
        {
            case "fr_FR":
            case "fr":
                languageId = (int)Language.FRENCH;
                break;
            case "it_IT":
            case "it":
                languageId = (int)Language.ITALIAN;
                break;
            case "de_DE":
            case "de":
                languageId = (int)Language.GERMAN;
                break;
            case "ko_KR":
            case "ko":
                languageId = (int)Language.KOREAN;
                break;
            case "zh_CN":
            case "zh":
                languageId = (int)Language.SIMPLIFIED_CHINESE;
                break;
            case "ja_JP":
            case "ja":
                languageId = (int)Language.JAPANESE;
                break;
            case "pt":
            case "pt_BR":
            case "pt_PT":
                languageId = (int)Language.BRASILIAN;
                break;
            case "es":
            case "es_ES":
                languageId = (int)Language.SPANISH;
                break;
            case "ru":
            case "ru_RU":
                languageId = (int)Language.RUSSIAN;
                break;
            default:
                languageId = (int)Language.ENGLISH;
                break;

        }

        // The detected value is then replaced with Simplified Chinese, so this is the default used
        // whenever no language has been saved.
        languageId = (int)Language.SIMPLIFIED_CHINESE;
        // A language saved under the "Language" key always wins over the default.
        Strings.currentLanguage = (Language)PlayerPrefs.GetInt("Language", languageId);
		// A saved index outside the Language enum, such as one left over from a build with more
		// languages, falls back to the default.
		if((int)Strings.currentLanguage >= EnumUtils.GetCount<Language>())
		{
            Strings.currentLanguage = (Language)languageId;
		}
        Application.targetFrameRate = 30;

        // Exact float comparison against 4:3; for example 1024/768 gives 1.3333334f and matches,
        // while 1920/1080 does not.
        isIPad = ((float)ToolBox.getScreenWidth() / (float)ToolBox.getScreenHeight() == 1.3333334f);
        FDebug.Log("Screen width / height: " + ToolBox.getScreenWidth() + "/" + ToolBox.getScreenHeight());


        useGUILayout = false;
        FAnimSupport.ANIM_LOGIC_TICKS = 2;
        timeleft = updateInterval;
        // calculate scale for GUI-elements.
        m_globalSizeScale = ToolBox.getScreenHeight() / 320f;
        m_realGlobalScale = m_globalSizeScale;
        if (isIPad)
            m_globalSizeScale *= 0.8f;
        // The XP bar sits 20 scaled units above the bottom edge; at 720 pixels high that is -360 +
        // 45 = -315.
        xpBarPos = new Vector2(0, -Screen.height * 0.5f) + new Vector2(0, 20) * m_globalSizeScale;
        // Create the main camera.
        m_mainCam = GameObject.Find("Main Camera").camera;
        // The sound engine below is attached to this camera's GameObject, so it has to exist
        // first.
        m_mainCamTransform = m_mainCam.transform;

        // Create scene manager.
        m_sceneManager = new SceneManager();

        // Create sound engine.
        m_soundEngine = new FSoundEngine(m_mainCam.gameObject, 8, 4);

        // Create cameras.
        createCameras();

        // load solar system data.
        SolarSystems.loadSolarSystemData();
        // Static data loaders; all of them finish before any scene is shown.
        CreditScroller.loadCredits();
        FrameData.initializeGameFrames();
        Colors.initialize();

        // Load global assets (sounds, fonts, etc.).
        loadGlobalAssets();

        // For debug.
        selectedSolarSystem = 0;
        // Solar system 1 and its first mission are marked unlocked on every launch; applyDeal uses
        // the same key formats.
        PlayerPrefs.SetInt("SolarSystemUnlocked1", 1);
        PlayerPrefs.SetInt(Missions.getMissionIdString(0,0) + "_replayedCount_0", 1);

        // Demo mode ignores saved progress, starting from defaults plus m_demoModeCoins.
        if (m_demoMode)
        {
            Options.reset();
            Options.setDefaults();
            Options.AddCoins(m_demoModeCoins, false, false);
        }
        else
        {
            Options.load();
        }

        // After the options are loaded, update the mute state of everything that needs it.
        m_soundEngine.mute(!Options.pref_soundsOn, false);

        // From here on, saveImportantData is allowed to write options.
        importantDataLoaded = true;
        cameFromSplash = true;
        // Tells the menu scene it is being entered from startup before the first scene change.
        m_sceneManager.changeScene(m_menuScene);
        // Re-enabling starts the per-frame loop and re-registers the charge callbacks through
        // OnEnable.
        enabled = true;
        yield return null;
    } 

    /// <summary>
    /// Needs m_uiCam, so createCameras must run first; the small and large fonts differ only in
    /// material, properties and global scale.
    /// </summary>
    static void loadGlobalAssets()
    {
        AudioStorage.loadSounds();
        UiNotifications.initAndLoadResources();
        m_fontEngineSmall = new FFontEngine(ResourcesDataBank.Instance.BillyFontMaterial, 800, m_uiCam, 8, false, new FCrop(0, 0, 0, 0), ResourcesDataBank.Instance.BillyFontProperties);
        m_fontEngineSmall.m_charSpacingScale = 1.0f;
        m_fontEngineSmall.setGlobalScale(0.6f);
        m_fontEngineBig = new FFontEngine(ResourcesDataBank.Instance.RabbidsGoHomeFontMaterial, 800, m_uiCam, 8, false, new FCrop(0, 0, 0, 0), ResourcesDataBank.Instance.RabbidsGoHomeFontProperties);
        m_fontEngineBig.m_charSpacingScale = 1.0f;
        m_fontEngineBig.setGlobalScale(0.75f);

        CreateNewControllerShortCuts();
    }

    /// <summary>
    /// Maps the zero-based selectedSolarSystem to one of six background prefabs; for example system
    /// index 5 becomes number 6 and loads Space5. Numbers outside 1 to 13 keep the default of 2.
    /// </summary>
    public static void loadSpacePrefabForSelectedSystem()
    {
        int systemNumber = Main.selectedSolarSystem + 1;

        int imageToDraw = 2;
        switch (systemNumber)
        {
            case 1: imageToDraw = 2; break;
            case 2: imageToDraw = 3; break;
            case 3: imageToDraw = 1; break;
            case 4: imageToDraw = 4; break;
            case 5: imageToDraw = 3; break;
            case 6: imageToDraw = 5; break;
            case 7: imageToDraw = 6; break;
            case 8: imageToDraw = 1; break;
            case 9: imageToDraw = 4; break;
            case 10: imageToDraw = 2; break;
            case 11: imageToDraw = 1; break;
            case 12: imageToDraw = 6; break;
            case 13: imageToDraw = 5; break;
        }
        string spacePrefabUrl = "InGame/Models/SpaceBackgrounds/Space" + imageToDraw + "/Space" + imageToDraw + "Prefab";
        prefab_space = Resources.Load(spacePrefabUrl) as GameObject;
        ToolBox.SortAllMeshes(prefab_space.transform);
    }

    /// <summary>
    /// The button has an empty sprite, and its touch area is as wide as the text at scale 1.0 and
    /// 40 units high.
    /// </summary>
    public static ImageButton createTempTextButton(Vector2 position, string text, FEntityEngine entityEngine)
    {
        float scaleFactor = m_globalSizeScale * 0.75f;
        ImageButton button = new ImageButton(FrameData.get(SpriteFrame.EMPTY), position, scaleFactor, entityEngine, Main.m_fontEngineSmall.m_spriteEngine, FAlign.CENTER, FAlign.CENTER, false);
        button.addText(text, Vector2.zero, 1.0f, m_fontEngineSmall);
        button.setTouchArea(new Vector2(m_fontEngineSmall.getStringWidth(text, 1.0f), 40.0f));
        return button;
    }

    /// <summary>
    /// Replaces any existing shortcut engine, clearing and destroying it first so only one exists
    /// at a time.
    /// </summary>
    public static void CreateNewControllerShortCuts()
    {
        if (m_shortCutSpriteEngine != null)
        {
            m_shortCutSpriteEngine.clear();
            m_shortCutSpriteEngine.destroy();
            m_shortCutSpriteEngine = null;
        }

        m_shortCutSpriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.ControllerShortCutsMaterial, m_uiCam, 8, 50, 256, 128, false, true, new Vector3(0, 0, -1));
   
    }

    /// <summary>
    /// Only live sprites are changed; the engine must already have been created by
    /// CreateNewControllerShortCuts.
    /// </summary>
    public static void ShowControllerShortcuts(bool visibility)
    {
        for (int i = 0; i < m_shortCutSpriteEngine.getMaxSprites(); i++)
        {
            FSprite sprite = m_shortCutSpriteEngine.m_sprites[i];

            if (sprite.alive)
            {
                m_shortCutSpriteEngine.setSpriteVisibility(i, visibility);
            }
        }
        m_shortCutSpriteEngine.update();
       
    }

    /// <summary>
    /// Controller state is sampled once at the top of the frame so all later reads in this frame
    /// agree.
    /// </summary>
    public void Update()
    {
        ControllerMapping.m_MogaKeyDownKeycode = ControllerMapping.getMogaKeyDown();
        ControllerMapping.m_MogaKeyPressedKeycode = ControllerMapping.getMogaKeyPressed();
        ControllerMapping.m_MogaXaxis = ControllerMapping.getMogaXaxis();
        ControllerMapping.m_MogaYaxis = ControllerMapping.getMogaYaxis();

        MogaControllerManager.Instance.checkBtControllerStatus();

        // The flag stays set until other code clears it.
        if (ControllerMapping.isKeyDown("buttonB", true))
            ControllerMapping.isControllerBackKeyPressed = true;
        
        // The back key is ignored in the frame after a resume, while inputs are blocked, or while
        // the menu is waiting on a state change.
        if (!ControllerMapping.resetInput && 
            !ControllerMapping.blockInputs && 
            Input.GetKeyDown(KeyCode.Escape) && 
            !m_menuScene.m_stateMachine.isWaitingForStateChange())
            BACK_KEY_PRESSED = true;

        // Averages timeScale / deltaTime over each 0.5 s window; for example 15 frames at 1/30 s
        // each give 30.00.
        if (Debug.isDebugBuild)
        {
            timeleft -= Time.deltaTime;
            accum += Time.timeScale / Time.deltaTime;
            ++frames;
            if (timeleft <= 0.0)
            {
                FPS_COUNT_STRING = (accum / frames).ToString("f2");
                timeleft = updateInterval;
                accum = 0;
                frames = 0;
            }
        }

        // In the macOS editor this busy-waits until 1/30 s (about 33 ms) has passed since the
        // start of the wait, slowing each frame to roughly the 30 fps target.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            float timeAtStart = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup- timeAtStart <= 1.0f / 30.0f);
        }

        // Touches recorded before a scene change are dropped so the new scene does not receive
        // them.
        if (m_sceneManager.m_sceneJustChanged)
        {
            FTouchManager.flushTouches();
        }

        FTouchManager.update(gamePaused);

        // Exactly one of Update and FixedUpdate ticks logic, depending on gamePaused: while paused
        // it ticks once per rendered frame, otherwise on the fixed timestep.
        if (gamePaused)
        {
            tickGameLogic();
        }

        // Update visuals.
        {
        m_sceneManager.updateVisuals();
        UiNotifications.updateVisuals();
        m_soundEngine.update();
        AudioStorage.updateAudio();
        updateControllerShortCutSprites();
        }
        // Cleared at the end of the frame, so the flag set on resume blocks the back key for
        // exactly one frame.
        ControllerMapping.resetInput = false;
    }
    public void FixedUpdate()
    {
        if (!gamePaused)
        {
            tickGameLogic();
        }
    }

    /// <summary>
    /// Per-tick counters are reset after the scene logic has read them.
    /// </summary>
    private static void tickGameLogic()
    {
        if (m_sceneManager != null)
        {
            m_sceneManager.updateLogic();
        }
        UiNotifications.updateLogic();
        ++globalTicks;
        FTouchManager.resetTouchCount();
        anyButtonPressed = false;
    }

    /// <summary>
    /// Acts on changes between connected and disconnected, using isControllerConnected as the
    /// remembered state.
    /// </summary>
    private void updateControllerShortCutSprites()
    {
        if (m_shortCutSpriteEngine != null)
        {
            if (ControllerMapping.isControllerConnected())
            {
                if (!isControllerConnected)
                {
                    // Shortcuts stay hidden while a popup is on screen when a controller connects.
                    if (!UiNotifications.popupOnScreen)
                        ShowControllerShortcuts(true);
                    else
                        ShowControllerShortcuts(false);
              
                    // Logged on each new connection, not every frame.
                    MSDKTracking.logEvent_PAD();
                    isControllerConnected = true;
                }
                m_shortCutSpriteEngine.update();
            }
            else
            {
                if (isControllerConnected)
                {
                    isControllerConnected = false;
                    ShowControllerShortcuts(false);
                }
            }
        }
    }

    /// <summary>
    /// Flips the saved preference; when music is turned on from the pause menu it starts at volume
    /// 0 instead of 0.2.
    /// </summary>
    public static void toggleMusic(bool fromPause)
    {
        Options.pref_musicOn = !Options.pref_musicOn;
        if (!Options.pref_musicOn)
        {
            AudioStorage.fadeMusicToStop();
        }
        else
        {
            // HasToStop need to be set to false in order to make the music play !
            if (!fromPause)
            {
                AudioStorage.HasToStop = false;
                AudioStorage.MusicTargetVolume = 0.2f;
                AudioStorage.playMusic(AudioStorage.lastPlayedMusic, 0.2f, "DoNotRemoveWhenPaused", true);
            }
            else
                AudioStorage.playMusic(AudioStorage.lastPlayedMusic, 0.0f, "DoNotRemoveWhenPaused", true);
        }
    }

    public static void toggleSounds()
    {
        Options.pref_soundsOn = !Options.pref_soundsOn;
        m_soundEngine.mute(!Options.pref_soundsOn);
    }

    /// <summary>
    /// Both cameras are orthographic with a size of half the screen height, so one world unit
    /// equals one pixel, and they clear only depth so they draw over what is already rendered.
    /// </summary>
    private static void createCameras()
    {
        // UI camera
        Camera cam;
        GameObject camera_obj = new GameObject("UI Camera");
        cam = camera_obj.AddComponent("Camera") as Camera;
        cam.orthographic = true;
        cam.orthographicSize = ToolBox.getScreenHeight() * 0.5f;
        cam.depth = 1;
        // 256 is 1 << 8, so this camera renders only layer 8; depth 1 draws it after depth-0
        // cameras.
        cam.cullingMask = 256;
        cam.nearClipPlane = 1.0f;
        cam.farClipPlane = 600f;
        cam.clearFlags = CameraClearFlags.Depth;
        cam.gameObject.transform.position = new Vector3(0.0f, 0.0f, -250.0f);
        cam.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);

        m_uiCam = cam;

        // MISSION COMPLETE camera
        Camera mcam;
        GameObject camera_obj2 = new GameObject("Mission Complete Camera");
        mcam = camera_obj2.AddComponent("Camera") as Camera;
        mcam.orthographic = true;
        mcam.orthographicSize = (ToolBox.getScreenHeight() / 2);
        mcam.depth = 0;
        // 1024 is 1 << 10, so this camera renders only layer 10.
        mcam.cullingMask = 1024;
        mcam.nearClipPlane = 1.0f;
        mcam.farClipPlane = 5000f;
        mcam.clearFlags = CameraClearFlags.Depth;
        mcam.gameObject.transform.position = new Vector3(0.0f, 0.0f, -250.0f);
        mcam.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);

        m_missionCompleteCam = mcam;
        // Starts inactive; other code enables it when needed.
        m_missionCompleteCam.gameObject.active = false;
    }

    public void OnPlayerFinishedTheGame()
    {
        StartCoroutine(EndGameCoroutine());
    }

    /// <summary>
    /// Waits for the summary state, hides its buttons, waits 4.5 s, then shows the end sequence, a
    /// greeting popup and a voice line. After the popup opens and closes it returns to the menu and
    /// switches to loop music once the queued track has played.
    /// </summary>
    private IEnumerator EndGameCoroutine()
    {
        m_soundEngine.removeAllSounds();

        // Stays true for the whole sequence, so CameFromGameEnd lets other code detect it.
        s_cameFromGameEnd = true;
        while (m_gameScene.m_stateMachine.getCurrentState() != m_gameScene.state_summary)
        {
            yield return null;
        }
        // We know for sure that the state is summary there.
        (m_gameScene.state_summary as SummaryState).HideButtons();
        // Scroll credits
        yield return new WaitForSeconds(4.5f);
        (m_gameScene.state_summary as SummaryState).OnPlayerFinishedTheGame();

        AudioStorage.enqueueMusic(HSound.BIGBANG_MAIN_FULLMIX, 1.0f, "endGameMusic", false);
        UiNotifications.nextPopupTimer = 0;
        UiNotifications.addGreeting("Tutorial/greeting_1");
        m_soundEngine.playSound(AudioStorage.get(HSound.VOIX_YEH_02));

        // First waits for the greeting popup to appear, then for it to be closed.
        while (!UiNotifications.popupOnScreen)
        {
            yield return null;
        }
        while (UiNotifications.popupOnScreen)
        {
            yield return null;
        }
        m_sceneManager.changeScene(m_menuScene);
        while (m_sceneManager.getCurrentScene() != m_menuScene)
        {
            yield return null;
        }
        // The loop music is queued only after the end-game track has left the queue.
        while (AudioStorage.IsNextMusic)
        {
            yield return null;
        }
        AudioStorage.enqueueMusic(HSound.CHILI_WITHOUTVOCALS_01, 0.2f, "loopMusic", true);
        s_cameFromGameEnd = false;
    }

    private readonly float m_delayBetweenTwoMemoryWarningHandle = 10.0f;
    private int m_handledMemoryWarningCount = 0;
    private bool m_isHandlingMemoryWarning = false;
    private double m_lastReceivedMemoryWarningTime;

    /// <summary>
    /// Unloads unused assets at most once every 10 s of fixedTime; the first warning is always
    /// handled.
    /// </summary>
    private void OnApplicationDidReceiveMemoryWarningMSG(string p_msg = "")
    {

        if (!m_isHandlingMemoryWarning && (m_handledMemoryWarningCount == 0 || (float)(Time.fixedTime - m_lastReceivedMemoryWarningTime) >= m_delayBetweenTwoMemoryWarningHandle))
        {
            m_isHandlingMemoryWarning = true;
            Debug.LogWarning("OnApplicationDidReceiveMemoryWarningMSG");
            Debug.LogWarning("Unloading unused assets...");
            Resources.UnloadUnusedAssets();
            m_handledMemoryWarningCount++;
            m_lastReceivedMemoryWarningTime = Time.fixedTime;
            m_isHandlingMemoryWarning = false;
        }
    }


    private readonly string screenshotFileName = "Screenshot.png";

    /// <summary>
    /// Screenshot capture writes the file later, so this polls every frame until the file exists
    /// before passing the path to the Android activity's share method.
    /// </summary>
    private IEnumerator share()
    {
        string filePath = Application.persistentDataPath + "/" + screenshotFileName;
        System.IO.FileInfo info = new System.IO.FileInfo(filePath);
        while (info == null || !info.Exists)
        {
            yield return null;
            info.Refresh();
        }

        AndroidJavaClass jc = new AndroidJavaClass(androidActivityClassName);
        jc.CallStatic("share", new object[] { "rabbids share", filePath });
    }

    /// <summary>
    /// The old file is deleted first, so share waits for the new capture instead of finding a stale
    /// file.
    /// </summary>
    public void doShare()
    {
        System.IO.File.Delete(Application.persistentDataPath + "/" + screenshotFileName);
        Application.CaptureScreenshot(screenshotFileName);
        StartCoroutine("share");

    }

    public static string androidActivityClassName = "com.valdemex.rabbids.bigbang.mm.RBBActivity";


    void OnGUI()
    {
        LoadingScreen.DrawLoadingScreen();
    }

    /// <summary>
    /// Inside the game scene the far plane reaches past the space background's position plus its
    /// bounds depth; elsewhere a zoom distance of 500 gives 4000.
    /// </summary>
    public static void UpdateCameraFarClipPlane(float p_maxZoomDistance)
    {
        if (m_sceneManager.getCurrentScene() == m_gameScene)
        {
            m_mainCam.farClipPlane = p_maxZoomDistance + SpaceVisuals.EntityEngine.getEntityPosition(SpaceVisuals.SpaceEntityId).z + SpaceVisuals.CurrentBounds.max.z + 1.0f;
        }
        else
        {
            m_mainCam.farClipPlane = p_maxZoomDistance + 3500f;
        }
    }

    /// <summary>
    /// Charge callbacks are live only while the component is enabled, so none arrive while
    /// initialization has it disabled.
    /// </summary>
    void OnEnable()
    {
        IAP.registerChargeEvent(onChargeSuccessed, onChargeFailed, onChargeCanceled);
    }

    void OnDisable()
    {
        IAP.unregisterChargeEvent(onChargeSuccessed, onChargeFailed, onChargeCanceled);
    }

    /// <summary>
    /// The id is passed as-is to the activity's showToast method; this class uses 2 for cancel, 3
    /// for failure and 4 to 13 for successful purchases.
    /// </summary>
    public static void showToast(int id)
    {
        AndroidJavaClass jc = new AndroidJavaClass(androidActivityClassName);
        jc.CallStatic("showToast", new object[] { id });
    }

    /// <summary>
    /// Fills the tracking fields for one purchase result; success and restore add the pack price to
    /// total spending, and failure also logs an error. The IAP event is always logged, then
    /// moneySpent is reset to 0.
    /// </summary>
    public static void chargeTracking(int typeId, string orderId, string actionName)
    {
        MSDKTracking.moneyCurrency = "RMB";
		MSDKTracking.packID = IAP.packName[typeId];
        MSDKTracking.storeAction = actionName;
        if (actionName.Equals("Success") || actionName.Equals("Restore Purchase"))
        {
            MSDKTracking.vallaraTransactionID = orderId;
            MSDKTracking.moneySpent = IAP.prices[typeId];
            MSDKTracking.totalHardMoneySpent = MSDKTracking.totalHardMoneySpent + MSDKTracking.moneySpent;
        }
        else if(actionName.Equals("Failed" ))
        {
            MSDKTracking.vallaraTransactionID = orderId;
            MSDKTracking.logEvent_ERRORS();
        }
        MSDKTracking.logEvent_IAP();
        MSDKTracking.moneySpent = 0;
    }

    /// <summary>
    /// Reports the cancellation and shows toast 2.
    /// </summary>
    void onChargeCanceled()
    {
        chargeTracking((int)(IAP.chargeType), IAP.orderId, "User Canceled");

        showToast(2);
    }

    /// <summary>
    /// While the about-and-help state is checking a redeem order, the failure goes to that state
    /// instead of being tracked.
    /// </summary>
    void onChargeFailed()
    {
        if( m_menuScene.m_stateMachine.getCurrentState() == m_menuScene.state_aboutAndHelp){
            AboutAndHelpState state = (AboutAndHelpState) m_menuScene.state_aboutAndHelp;
            if (state.isCheckingRedeem) {
                ((AboutAndHelpState)(m_menuScene.state_aboutAndHelp)).onCheckOrderFailed();
                return;
            }
        }

        chargeTracking((int)(IAP.chargeType), IAP.orderId, "Failed");

        showToast(3);
    }

    /// <summary>
    /// Uses the same redeem detour as onChargeFailed; a normal purchase is applied before it is
    /// tracked.
    /// </summary>
    void onChargeSuccessed()
    {
        if( m_menuScene.m_stateMachine.getCurrentState() == m_menuScene.state_aboutAndHelp){
            AboutAndHelpState state = (AboutAndHelpState) m_menuScene.state_aboutAndHelp;
            if (state.isCheckingRedeem) {
                ((AboutAndHelpState)(m_menuScene.state_aboutAndHelp)).onCheckOrderSuccessed();
                return;
            }
        }

        applyDeal(IAP.chargeType, IAP.quantity);
        int typeId = (int)(IAP.chargeType);
        // Only type ids 0 to 9 have a toast, numbered 4 to 13.
        if (typeId >= 0 && typeId <= 9)
        {
            showToast(4 + typeId);
        }

        chargeTracking((int)(IAP.chargeType), IAP.orderId, "Success");

    }

    /// <summary>
    /// Coin packs add coins and save at once; the two unlock types write the same PlayerPrefs keys
    /// that startup and the menus read.
    /// </summary>
    public void applyDeal(IAP.Type type, int quantity)
    {
        switch (type)
        {
            case IAP.Type.COINS_MINIPACK:
            case IAP.Type.COINS_STARTERPACK:
            case IAP.Type.COINS_MEGAPACK:
            case IAP.Type.COINS_SUPERMEGAPACK:
            case IAP.Type.COINS_SUPERDUPERSUPERMEGAPACK:
                Options.AddCoins(quantity, false, true);
                Options.save();

                // Added special sound for store buy
                m_soundEngine.playSound(AudioStorage.get(HSound.STORE_BUY), 0.4f);
                break;

            case IAP.Type.UNLOCK_BONUS_LEVELS:

                // quantity holds the solar system ID to start unlocking from
                int currentSolar = quantity;
                // The first mission examined is index currentMission + 1, so the scan starts at
                // mission 1 of system quantity.
                int currentMission = 0;
                bool SolarFinished = false;
                // The loop runs until five missions are newly unlocked: i is decremented for
                // missions that were already unlocked and for the wrap back to system 0.
                for (int i = 0; i < 5; ++i)
                {
                    // At the last mission of a system, the scan moves to the next system at index
                    // -1 so mission 0 is checked next, and marks that system unlocked.
                    if (currentMission == GameDataBank.Instance.MissionsConfiguration.SolarSystems[currentSolar].Missions.Count - 1)
                    {
                        if (currentSolar >= GameDataBank.Instance.MissionsConfiguration.SolarSystems.Count - 1)
                        {
                            // At the end of the last system the scan wraps once to system 0;
                            // reaching the end a second time stops early.
                            if(!SolarFinished)
                            {
                                currentSolar = 0;
                                currentMission = 0;
                                i--;
                                SolarFinished = true;
                                continue;
                            }
                            else
                            break;
                        }
                        else
                        {
                            currentSolar += 1;
                            currentMission = -1;
                            PlayerPrefs.SetInt("SolarSystemUnlocked" + (currentSolar + 1), 1);
                        }
                    }

                    // For example, with missions 1 to 3 already unlocked, these three are skipped
                    // and missions 4 to 8 are unlocked.
                    if (PlayerPrefs.GetInt(Missions.getMissionIdString(currentSolar, currentMission + 1) + "_replayedCount_0") == 1)
                    {
                        ++currentMission;
                        --i;
                        continue;
                    }
                    else
                    {
                        PlayerPrefs.SetInt(Missions.getMissionIdString(currentSolar, currentMission + 1) + "_replayedCount_0", 1);
                        ++currentMission;
                    }
                }
                if (m_menuScene.m_stateMachine.getCurrentState() == m_menuScene.state_missionSelect)
                {
                    m_menuScene.m_stateMachine.changeState(m_menuScene.state_missionSelect);
                    
                }
                break; 
                
            // quantity is a zero-based solar system index; values past the last system return at
            // once, skipping the menu refresh.
            case IAP.Type.UNLOCK_SPECIFIC_LEVEL:
                {
                    //parameter being quantity is the solar system we want to unlock (i.e. buy at once)
                    if (quantity >= GameDataBank.Instance.MissionsConfiguration.SolarSystems.Count)
                        return;
                    
                    // A system counts as fully unlocked only if its flag is set and every mission
                    // has the unlock flag.
                    bool isSystemAlreadyUnlocked = false;
                    //Then we check if the system is fully unlocked already (if so we unlock another one instead)
                    //We start checking at the end to avoid having 0%
                    if (PlayerPrefs.GetInt("SolarSystemUnlocked" + (quantity + 1)) == 1)
                    {
                        isSystemAlreadyUnlocked = true;
                        // Scans from the last mission and stops at the first locked one.
                        for (int j = GameDataBank.Instance.MissionsConfiguration.SolarSystems[quantity].Missions.Count - 1; j >= 0; --j)
                        {
                            if (PlayerPrefs.GetInt(Missions.getMissionIdString(quantity, j) + "_replayedCount_0") != 1)
                            {
                                isSystemAlreadyUnlocked = false;
                                break; //stop at the end because we will unlock the system to the end
                            }
                        }
                    }
                    else
                        isSystemAlreadyUnlocked = false;
                        
                    //if the system is not fully unlocked yet, we just unlock it
                    if (!isSystemAlreadyUnlocked)
                    {
                        // A system that is not fully unlocked gets all of its missions and its
                        // system flag set.
                        for (int j = 0; j < GameDataBank.Instance.MissionsConfiguration.SolarSystems[quantity].Missions.Count; ++j)
                        {

                            PlayerPrefs.SetInt(Missions.getMissionIdString(quantity, j) + "_replayedCount_0", 1);
                        }
                        PlayerPrefs.SetInt("SolarSystemUnlocked" + (quantity + 1), 1);
                    }
                    else
                    {
                        //number of level to unlock to get the closest system possible
                        int roundCount = 0;
                        // If the requested system is already full, the first system without an
                        // unlock flag is filled instead; failing that, the system with the longest
                        // run of locked missions at its end.
                        int closestSolarSystem = -1; //not valid yet
                        bool hasEmptySystem = false;

                        for (int i = 0; i < GameDataBank.Instance.MissionsConfiguration.SolarSystems.Count; ++i)
                        {
                            //if one system was not yet unlocked, we do it
                            if (PlayerPrefs.GetInt("SolarSystemUnlocked" + (i + 1)) < 1)
                            {
                                for (int j = 0; j < GameDataBank.Instance.MissionsConfiguration.SolarSystems[i].Missions.Count; ++j)
                                {
                                    PlayerPrefs.SetInt(Missions.getMissionIdString(i, j) + "_replayedCount_0", 1);
                                }
                                PlayerPrefs.SetInt("SolarSystemUnlocked" + (i + 1), 1);
                                //we are done
                                hasEmptySystem = true;
                                break;
                            }
                            else
                            {   //look for closest system: we count the valid values from the end
                                int validCount = 0;
                                // Counts locked missions backwards from the end; for example a
                                // system whose last 5 missions are locked beats one whose last 3
                                // are locked, and ties keep the earlier system.
                                for (int j = GameDataBank.Instance.MissionsConfiguration.SolarSystems[i].Missions.Count - 1; j >= 0 ; --j)
                                {

                                    if (PlayerPrefs.GetInt(Missions.getMissionIdString(i, j) + "_replayedCount_0") != 1)
                                    {
                                        ++validCount;
                                    }
                                    else
                                    {
                                        break;
                                    } 
                                }
                                if (validCount > roundCount)
                                {
                                    roundCount = validCount;
                                    closestSolarSystem = i;
                                }
                            }
                        }
                        //Final case : we fill the system with the most missions still locked at its end.
                        if (!hasEmptySystem && closestSolarSystem >= 0 && roundCount > 0)
                        {
                            // If no system has a locked mission at its end, roundCount stays 0 and
                            // nothing is unlocked.
                            for (int j = 0; j < GameDataBank.Instance.MissionsConfiguration.SolarSystems[closestSolarSystem].Missions.Count; ++j)
                            {
                                PlayerPrefs.SetInt(Missions.getMissionIdString(closestSolarSystem, j) + "_replayedCount_0", 1);
                            }
                            PlayerPrefs.SetInt("SolarSystemUnlocked" + (closestSolarSystem + 1), 1);
                        }
                    }
                    // Re-entering the current state makes the solar system screen redraw with the
                    // new unlocks.
                    if (m_menuScene.m_stateMachine.getCurrentState() == m_menuScene.state_solarSystemSelect)
                    {
                        m_menuScene.m_stateMachine.changeState(m_menuScene.state_solarSystemSelect);

                    }
                }
                break;
            default:
                break;
        }
    }
}
