/*
 * Owns everything the in-game scene needs. load builds entity, sprite and font engines, loads the
 * selected solar system and its bounds, space backdrop, planets, rabbid items, tutorial, light,
 * camera, chrono and mission banner. It then calls restart and enters the intro state. restart
 * resets run statistics and rebuilds both rabbids at the start planet. updateLogic steps the state
 * machine before the entity engines, and updateVisuals redraws the sprite engines. destroy tears
 * everything down, roughly in reverse, with the state machine first and the engines last.
 */
using UnityEngine;

public class GameScene : IScene
{
	public StateMachine m_stateMachine = null;
	public FEntityEngine m_bgEntityEngine = null;
	public FEntityEngine m_uiEntityEngine = null;
	public FSpriteEngine m_uiSpriteEngine = null;
	public FSpriteEngine m_uiSpriteEngine3 = null;
	public FSpriteEngine m_shopSpriteEngine = null;
	public FSpriteEngine m_gameSpriteEngine = null;

	public FFontEngine m_fontEngineSmall;
	public FFontEngine m_fontEngineBig;

	public IState state_intro = new IntroState();
	public IState state_game = new GameState();
	public IState state_pause = new PauseState();
	public IState state_summary = new SummaryState();
	public IState state_inGameGear = new InGameGearState();
	public IState state_tutImage = new TutorialImageState();

	public SolarSystem m_solarSystem;
	public Bounds m_systemBounds;
	public FlyingRabbid m_flyingRabbid = null;
	public GameCamera m_gameCamera = null;
	public GameObject m_batterRabbid = null;
	public GameObject m_sceneLight = null;

	public float m_travelledDistance;
	public bool m_lastMissionSucceeded;
	public int m_collectedCoins;
	public int m_collectedGasTanks;
	public int m_missionCoinsEarned;
	public Vector2 m_batterLocation;

	private GameChrono m_gameChrono;
	public GameChrono GameChrono { get { return m_gameChrono; } }

	private MissionDescriptionBig m_missionDescriptionBig;
	public MissionDescriptionBig MissionDescriptionBig { get { return m_missionDescriptionBig; } }

	public void load()
	{
		m_stateMachine = new StateMachine();

		m_bgEntityEngine = new FEntityEngine(50, Main.m_mainCam, 0);
		m_uiEntityEngine = new FEntityEngine(200, Main.m_uiCam, 8);
		// Popup buttons are created on this scene's UI entity engine.
		UiNotifications.setEntityEngine(m_uiEntityEngine);

		m_gameSpriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.SpriteSheetMaterial, Main.m_mainCam, 0, 600, 1024, 512, true, true);
		m_uiSpriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.MenuSheetMaterial, Main.m_uiCam, 8, 400, 1024, 1024, false, true);
		m_uiSpriteEngine3 = new FSpriteEngine(ResourcesDataBank.Instance.MenuSheet3Material, Main.m_uiCam, 8, 100, 1024, 1024, false, true);
		m_shopSpriteEngine = new FSpriteEngine(ResourcesDataBank.Instance.ShopSheetMaterial, Main.m_uiCam, 8, 100, 1992, 1418, false, true);

		m_fontEngineSmall = new FFontEngine(ResourcesDataBank.Instance.BillyFontMaterial, 800, Main.m_uiCam, 8, false, new FCrop(0,0,0,0),
			ResourcesDataBank.Instance.BillyFontProperties, Shader.Find("Font_bg"), true, 1.0f);
		m_fontEngineSmall.setGlobalScale(0.60f);
		m_fontEngineBig = new FFontEngine(ResourcesDataBank.Instance.RabbidsGoHomeFontMaterial, 800, Main.m_uiCam, 8, false, new FCrop(0,0,0,0),
			ResourcesDataBank.Instance.RabbidsGoHomeFontProperties, Shader.Find("Font_bg"), true, 1.0f);
		m_fontEngineBig.setGlobalScale(0.75f);

		Missions.load(Main.selectedSolarSystem);
		m_solarSystem = SolarSystems.solarSystems[Main.selectedSolarSystem];
		Vector2 min = m_solarSystem.planet[0].pos;
		Vector2 max = min;
		for (int i = 1; i < m_solarSystem.planetCount; i++)
		{
			min = new Vector2(Mathf.Min(min.x, m_solarSystem.planet[i].pos.x), Mathf.Min(min.y, m_solarSystem.planet[i].pos.y));
			max = new Vector2(Mathf.Max(max.x, m_solarSystem.planet[i].pos.x), Mathf.Max(max.y, m_solarSystem.planet[i].pos.y));
		}
		// The bounds are centred on the middle of the planets' bounding box, but their size comes
		// from the system's configured size, not from the planet spread. With planets at x 0 and
		// 1000 and a size of 4000, the bounds run from -1500 to 2500.
		m_systemBounds = new Bounds((min + max) * 0.5f, new Vector3(m_solarSystem.size.x, m_solarSystem.size.y, 0f));

		// The space prefab must be loaded before SpaceVisuals reparents it.
		Main.loadSpacePrefabForSelectedSystem();
		SpaceVisuals.create(m_bgEntityEngine, m_systemBounds);
		createPlanets();

		RabbidItems.loadRocketPackPrefab(RabbidItems.getRocketItemLevel(true));
		RabbidItems.loadBatPrefab(RabbidItems.getBatItemLevel(true));
		RabbidItems.loadHatPrefab(RabbidItems.getPlayerSelectedHat());

		Tutorial.loadTutResources();
		Tutorial.init(m_uiEntityEngine);

		m_sceneLight = new GameObject("SUN");
		m_sceneLight.AddComponent("Light");
		m_sceneLight.light.type = LightType.Directional;

		m_gameCamera = new GameCamera();
		// Places the chrono 20 scaled units below the top of the screen, in UI coordinates centred
		// on the screen.
		m_gameChrono = new GameChrono(new Vector2(0f, Screen.height * 0.5f - 20f * Main.m_globalSizeScale), m_uiEntityEngine, m_uiSpriteEngine, m_fontEngineSmall);
		m_missionDescriptionBig = new MissionDescriptionBig(m_uiEntityEngine, m_uiSpriteEngine, m_fontEngineBig);

		// restart needs the camera and the mission banner, so it must come after they are created.
		restart();

		FDebug.Log("Gamescene loaded");
		m_stateMachine.changeState(state_intro);
	}

	private void createPlanets()
	{
		for (int i = 0; i < m_solarSystem.planetCount; i++)
		{
			SolarSystemPlanet planet = m_solarSystem.planet[i];
			int spriteId = m_gameSpriteEngine.addSprite(planet.pos, FrameData.get(SpriteFrame.EMPTY));
			// Each planet sprite is sized to the planet's diameter.
			m_gameSpriteEngine.setSpriteDimensions(spriteId, planet.size * 2f, planet.size * 2f);
		}
	}

	public void restart()
	{
		m_travelledDistance = 0f;
		m_collectedCoins = 0;
		m_collectedGasTanks = 0;
		m_missionCoinsEarned = 0;
		Timer.TimerValue = 0f;
		m_missionDescriptionBig.animateOut(true);

		SolarSystemPlanet startPlanet = m_solarSystem.planet[m_solarSystem.startPlanet];
		// The batter stands on top of the start planet, one radius above its centre. The flying
		// rabbid starts there too.
		m_batterLocation = startPlanet.pos + new Vector2(0f, startPlanet.size);

		recreateBatterRabbid();
		// The batter location must be set before both rabbids are rebuilt, and the camera is moved
		// last so it centres on the new flying rabbid.
		recreateFlyingRabbid();
		m_gameCamera.FollowFlyingRabbit();
	}

	public void recreateFlyingRabbid()
	{
		if (m_flyingRabbid != null)
			m_flyingRabbid.destroy();
		m_flyingRabbid = new FlyingRabbid(m_batterLocation, m_solarSystem, m_systemBounds);
	}

	public void recreateBatterRabbid()
	{
		if (m_batterRabbid != null)
			GameObject.Destroy(m_batterRabbid);
		m_batterRabbid = new GameObject("Batter Rabbid");
		// The batter object sits 20 units to the left of the launch point.
		m_batterRabbid.transform.position = m_batterLocation - new Vector2(20f, 0f);
	}

	public void updateLogic()
	{
		m_stateMachine.update(true);
		m_uiEntityEngine.update();
		m_bgEntityEngine.update();
		m_fontEngineSmall.update();
		m_fontEngineBig.update();
	}

	public void updateVisuals()
	{
		m_gameSpriteEngine.update();
		m_uiSpriteEngine.update();
		m_uiSpriteEngine3.update();
		m_shopSpriteEngine.update();
		// Updates the global font engines owned by Main. The scene's own font engines are updated
		// in updateLogic.
		Main.m_fontEngineSmall.update();
		Main.m_fontEngineBig.update();
		Tutorial.updateVisuals();
	}

	public void destroy()
	{
		m_stateMachine.destroy();

		// Game objects and helpers are released before the engines they draw with. The scene's
		// font engines are destroyed, while Main's shared ones are only cleared.
		m_flyingRabbid.destroy();
		m_flyingRabbid = null;
		GameObject.Destroy(m_batterRabbid);
		m_batterRabbid = null;
		GameObject.Destroy(m_sceneLight);

		m_gameChrono.destroy();
		m_missionDescriptionBig.destroy();
		SpaceVisuals.destroy();
		Tutorial.destroy();

		m_bgEntityEngine.destroy();
		m_uiEntityEngine.destroy();
		m_gameSpriteEngine.destroy();
		m_uiSpriteEngine.destroy();
		m_uiSpriteEngine3.destroy();
		m_shopSpriteEngine.destroy();

		Main.m_fontEngineSmall.clear();
		Main.m_fontEngineBig.clear();
		m_fontEngineSmall.destroy();
		m_fontEngineBig.destroy();
	}
}
