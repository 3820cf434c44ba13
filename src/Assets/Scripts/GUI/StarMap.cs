/*
 * Shows twelve solar system buttons and an indicator entity above the selected one. The d-pad
 * moves the selection while the controller focus is on the map. Releasing an unlocked system
 * button stores it as the chosen system and asks the menu to switch to mission selection.
 */
using UnityEngine;

public class StarMap : UiEntityBase
{
	private const int SYSTEM_COUNT = 12;
	private const int COLUMNS = 6;

	public SolarSystemButton[] systems = new SolarSystemButton[SYSTEM_COUNT];
	public int m_selectedSystem;

	public StarMap(FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
	{
		m_entityEngine = entityEngine;
		for (int i = 0; i < SYSTEM_COUNT; i++)
		{
			// Two rows of six: x runs from −187.5 to 187.5 in steps of 75, rows sit at y 45 and
			// −55, and all values are scaled by global size.
			Vector2 pos = new Vector2(-187.5f + (i % COLUMNS) * 75f, 45f - (i / COLUMNS) * 100f) * Main.m_globalSizeScale;
			systems[i] = new SolarSystemButton(i, pos, entityEngine, spriteEngine, fontEngine);
		}
		m_selectedSystem = Main.selectedSolarSystem;
		m_entityId = entityEngine.addEntity(EntityType.UiElement, getIndicatorPosition());
		entityEngine.initEntityLogic(m_entityId, this);
		int indicatorId = entityEngine.createEntitySprite(m_entityId, spriteEngine, Vector3.zero, FrameData.get(SpriteFrame.PLANET_SELECT_METER));
		spriteEngine.setSpriteScale(indicatorId, 0.5f * Main.m_globalSizeScale);
	}

	private Vector2 getIndicatorPosition()
	{
		return systems[m_selectedSystem].originalPosition + new Vector2(0f, 40f) * Main.m_globalSizeScale;
	}

	private void selectSystem(int system)
	{
		// Out-of-range moves are ignored, so the selection stops at the ends instead of wrapping.
		if (system < 0 || system >= SYSTEM_COUNT)
			return;
		Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_UPGRADE_1), 1, false);
		systems[m_selectedSystem].setHighlightedWorld(false);
		m_selectedSystem = system;
		systems[m_selectedSystem].setHighlightedWorld(true);
		m_entityEngine.setEntityPosition(m_entityId, getIndicatorPosition());
	}

	public void showMapAndIndicator(bool show)
	{
		for (int i = 0; i < SYSTEM_COUNT; i++)
			systems[i].setVisibility(show);
		m_entityEngine.setEntityVisibility(m_entityId, show);
	}

	public override void update()
	{
		if (UiNotifications.popupOnScreen)
			return;
		if (ControllerMapping.selectedButton == "m_selectedSystem")
		{
			if (ControllerMapping.isKeyDown("dpad_left", true))
				selectSystem(m_selectedSystem - 1);
			else if (ControllerMapping.isKeyDown("dpad_right", true))
				selectSystem(m_selectedSystem + 1);
		}
		for (int i = 0; i < SYSTEM_COUNT; i++)
		{
			if (systems[i].wasReleased && !systems[i].IsLocked)
			{
				// Picking a different system resets the mission to the first one.
				if (Main.selectedSolarSystem != i)
					Main.selectedMission = 0;
				Main.selectedSolarSystem = i;
				Main.m_menuScene.m_stateMachine.changeState(Main.m_menuScene.state_missionSelect);
			}
		}
	}

	public override void destroy()
	{
		for (int i = 0; i < SYSTEM_COUNT; i++)
			systems[i].destroy();
		// Buttons go first, then the base removes the indicator entity.
		base.destroy();
	}
}
