/*
 * Solar system icon button labelled with its 1-based number; it shows a lock overlay when locked
 * and highlights by scaling 1.2×.
 */
using UnityEngine;

public class SolarSystemButton : MenuButton
{
	private const float HIGHLIGHT_SCALE = 1.2f;

	private int m_system;

	public SolarSystemButton(int system, Vector2 pos, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
		: base(FrameData.get(SpriteFrame.SOLAR_SYSTEM_ICON_1 + system), pos, 1f, entityEngine, spriteEngine)
	{
		m_system = system;
		addText((system + 1).ToString(), new Vector2(0f, -40f) * Main.m_globalSizeScale, 0.5f * Main.m_globalSizeScale, fontEngine);
		if (IsLocked)
			addImage(FrameData.get(SpriteFrame.SOLAR_SYSTEM_LOCK_FRONT), Vector2.zero);
	}

	public bool IsLocked
	{
		// System 0 reads the key SolarSystemUnlocked1. A missing key gives 0, so only a stored 1
		// unlocks.
		get { return PlayerPrefs.GetInt("SolarSystemUnlocked" + (m_system + 1)) != 1; }
	}

	public void setHighlightedWorld(bool highlighted)
	{
		setScale(highlighted ? m_scale * HIGHLIGHT_SCALE : m_scale);
	}
}
