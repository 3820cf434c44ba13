/*
 * Assembles the mission-select header: a header bar, a star counter 30 scaled units in from the
 * top-right corner, and the selected solar system's name in the big font.
 */
using UnityEngine;

public class MissionSelection
{
	public MenuHeaderBar m_headerBar;
	public StarCounter m_starCounter;

	private int m_titleId;

	public MissionSelection(FEntityEngine entityEngine, FSpriteEngine spriteEngine, bool hasBackButton, Vector2 offset)
	{
		m_headerBar = new MenuHeaderBar(null, hasBackButton, entityEngine, spriteEngine, Main.m_fontEngineSmall);
		m_starCounter = new StarCounter(new Vector2(Screen.width * 0.5f - 30 * Main.m_globalSizeScale, Screen.height * 0.5f - 30 * Main.m_globalSizeScale), entityEngine, spriteEngine, Main.m_fontEngineSmall);
		// The name id is SOLAR_SYSTEM_1 plus the system index, so those string ids must be
		// consecutive; offset moves only this title.
		m_titleId = Main.m_fontEngineBig.createString(Strings.get(StringID.SOLAR_SYSTEM_1 + Main.selectedSolarSystem), new Vector2(0f, Screen.height * 0.5f - 55f * Main.m_globalSizeScale) + offset, 0.5f * Main.m_globalSizeScale, FAlign.CENTER, FAlign.CENTER);
	}

	public void destroy()
	{
		m_headerBar.destroy();
		m_starCounter.destroy();
		Main.m_fontEngineBig.removeStringWithAnchor(m_titleId);
	}
}
