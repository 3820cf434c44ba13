/*
 * Shows one logo sprite on the menu scene's UI camera, then moves to the main menu state. enter
 * builds the sprite engine, starts the mobile SDK once and opens a tracking session. execute runs
 * once per tick as a small numbered state machine, where nextState advances the step and resets
 * the tick counter. exit destroys the engines and sets the static flag read through
 * HasFinishedSplashState.
 */
using UnityEngine;
using System;

public class SplashState : State
{
	MenuScene m_scene;
	FSpriteEngine m_vallaraSpriteEngine;
	FSpriteEngine m_operatorSpriteEngine;
	

	/// <summary>
	/// Current step of execute's switch: 0 and 2 pass straight through, 1 shows the logo, and 3
	/// switches to the main menu.
	/// </summary>
	int state;
	int stateTicks;

	/// <summary>
	/// Set by nextState so a step can do one-time setup on its first tick; that step then clears
	/// it.
	/// </summary>
	bool stateChanged;
	
	Texture tempTex;
	Texture tempTex2;
	Texture tempTex3;

	int vallaraSpriteId;
	int privotroSpriteId;

	int operatorSpriteId;
	
	/// <summary>
	/// enter clears it and exit sets it, so it reads false while the splash is running.
	/// </summary>
	static bool s_hasFinishedSplashState = false;
	public static bool HasFinishedSplashState { get { return s_hasFinishedSplashState; } }
	
	public override void enter(IStatedObject _parent)
	{
		s_hasFinishedSplashState = false;
		m_scene = Main.m_menuScene;
		
		state = 0;
		stateTicks = 0;
		
		stateChanged = true;
		
		/// VALLARA_LOGO

		Material tempMat = ResourcesDataBank.Instance.TalvatixSheetMaterial;
        tempTex2 = tempMat.mainTexture;
		m_vallaraSpriteEngine = new FSpriteEngine(tempMat, Main.m_uiCam, 8, 10, tempTex2.width, tempTex2.height, true, true, null);

		initMSDK();
		//To compute time ingame on min level
		MSDKTracking.isInSession = true;
		MSDKTracking.SessionId++;
		MSDKTracking.logEvent_START_SESSION ();
	}

	void nextState()
	{
		state ++;
		stateChanged = true;
		stateTicks = 0;
	}

	public override void execute()
	{
		m_vallaraSpriteEngine.update();

		bool touch = false;
		// Only a touch that ended this tick counts, so a tap skips the logo on release.
		if(FTouchManager.getFirstTouchId(TouchPhase.Ended) >= 0)
		{
			touch = true;
		}

		switch(state)
		{
			// VALDEMEX LOGO
			case 0:
				nextState();
			break;

			case 1:
				if(stateChanged)
				{
					// Runs once on entering step 1. The sprite starts transparent, and two alpha
					// tweens are queued: one from 0 to 1, and one from 1 back to 0 with 2.5 where
					// the first has 0.
					vallaraSpriteId = m_vallaraSpriteEngine.addSprite(Vector2.zero, new FFrame(0, 0, tempTex2.width , tempTex2.height));
	
					if(vallaraSpriteId >= 0)
					{
						m_vallaraSpriteEngine.setSpriteScale(vallaraSpriteId, 0.5f * Main.m_globalSizeScale);
						m_vallaraSpriteEngine.setSpriteAlpha(vallaraSpriteId, 0);
						m_vallaraSpriteEngine.addTweenToSprite(vallaraSpriteId, TweenProperty.alpha, TweenStyle.in_quad, Vector2.zero, new Vector2(1, 0), 0.5f, 0f);
						m_vallaraSpriteEngine.addTweenToSprite(vallaraSpriteId, TweenProperty.alpha, TweenStyle.in_quad, new Vector2(1, 0), Vector2.zero, 0.5f, 2.5f);
					}

					stateChanged = false;
				}
				
				// stateTicks was reset to 0 by nextState and grows at the end of each execute, so
				// the logo leaves after 151 ticks or on a tap.
				if(stateTicks > 150 || touch == true)
				{
					m_vallaraSpriteEngine.removeSprite(vallaraSpriteId);
					nextState();
				}
			break;	

			case 2:
				nextState();
			break;

			case 3:
				m_scene.m_stateMachine.changeState(m_scene.state_mainMenu);
				stateChanged = false;
			break;

		}

		stateTicks++;
	}


	public static  void initMSDK()
	{
		// The static config flag makes repeated calls start the SDK only once; it is set only
		// after msdk_Init returns.
		if(Config.mobileSDKInitialized==true) return;

		//Init MSDK
		MSDK.msdk_InitializationFields fields = new MSDK.msdk_InitializationFields();
        MSDK.InitializationFields_Init(fields);
        fields.minLogLevel = 0;
        fields.mode = MSDK.msdk_Mode.MSDK_RELEASE;
		fields.sqliteKey =  "YOUR_SQLITE_KEY";
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activityObject = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
		fields.vm = System.IntPtr.Zero;
		// A JNI global reference keeps the Unity activity object usable after this method's local
		// references are gone.
		fields.androidActivity = AndroidJNI.NewGlobalRef(activityObject.GetRawObject());	
		fields.googlePlayDeveloperPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        MSDK.msdk_Init(fields);       
		
		FDebug.Log("INIT MSDK..... Finished");
		Config.mobileSDKInitialized=true;
		
		GameCenterManager.Instance.OnMsdkInitialized();

        InAppPurchasesManager.createInstance();
        MSDKTracking.initializeCountryUniqueIdNetworkType();
	}
	
	
	public override void exit()
	{
		m_vallaraSpriteEngine.destroy();
		m_vallaraSpriteEngine = null;
		
		if(m_operatorSpriteEngine != null)
			m_operatorSpriteEngine.destroy();
		
		m_operatorSpriteEngine = null;

		if(MSDKTracking.enteredInMenu == false)
		{
			MSDKTracking.enteredInMenuTime = DateTime.Now;
			MSDKTracking.firstLaunchTime = DateTime.Now;
			MSDKTracking.enteredInMenu = true;
		}

		// Pending touches are cleared before the finished flag is raised.
		FTouchManager.flushTouches();
		s_hasFinishedSplashState = true;
	}
	
}
