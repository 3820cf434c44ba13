/*
 * Lays out mission buttons in a grid of five columns, placing each new button by how many were
 * already added, and destroys them together.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuSelectMission
{
	private const int COLUMNS = 5;
	private static readonly Vector2 s_buttonSpacing = new Vector2(47.5f, -35f);

	private Vector2 m_position;
	private int m_order;
	private FEntityEngine m_entityEngine;
	private FSpriteEngine m_spriteEngine;
	private FFontEngine m_fontEngine;
	private List<SelectMissionButton> m_buttons = new List<SelectMissionButton>();

	public MenuSelectMission(Vector2 pos, int order, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
	{
		m_position = pos;
		m_order = order;
		m_entityEngine = entityEngine;
		m_spriteEngine = spriteEngine;
		m_fontEngine = fontEngine;
	}

	public SelectMissionButton addBasicButton(Vector2 offset, float scale, float textScale, bool disableSound, int order, SpriteFrame frame, int stars, bool unlocked)
	{
		int index = m_buttons.Count;
		// Column is index % 5 and row is index / 5, spaced 47.5 right and 35 down and scaled by
		// global size. Index 7 at global scale 1 sits at offset + (95, −35).
		Vector2 pos = m_position + offset + new Vector2((index % COLUMNS) * s_buttonSpacing.x, (index / COLUMNS) * s_buttonSpacing.y) * Main.m_globalSizeScale;
		SelectMissionButton button = new SelectMissionButton(index, frame, pos, scale * 0.5f, textScale * Main.m_globalSizeScale, disableSound, stars, unlocked, m_entityEngine, m_spriteEngine, m_fontEngine);
		// Draw order is the menu's base order plus the per-button order.
		button.setOrder(m_order + order);
		m_buttons.Add(button);
		return button;
	}

	public void destroy()
	{
		for (int i = 0; i < m_buttons.Count; i++)
			m_buttons[i].destroy();
		m_buttons.Clear();
	}
}
