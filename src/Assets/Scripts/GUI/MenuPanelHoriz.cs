/*
 * Groups menu buttons placed at offsets from one panel position and slides them vertically
 * together. Each button keeps its own slide duration in a second list at the same index. animateIn
 * and animateOut tween every button between its original position and a spot 500 units lower,
 * using ease_in_out_back.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuPanelHoriz
{
	private static readonly Vector2 s_slideOffset = new Vector2(0f, -500f);

	private Vector2 m_position;
	private int m_order;
	private FEntityEngine m_entityEngine;
	private FSpriteEngine m_spriteEngine;
	private FFontEngine m_fontEngine;
	private List<MenuButton> m_buttons = new List<MenuButton>();
	private List<float> m_durations = new List<float>();

	public MenuPanelHoriz(Vector2 pos, int order, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
	{
		m_position = pos;
		m_order = order;
		m_entityEngine = entityEngine;
		m_spriteEngine = spriteEngine;
		m_fontEngine = fontEngine;
	}

	public MenuButton addBasicButton(string text, Vector2 offset, float scale, float touchScale, float textScale, bool shadowText, SpriteFrame frame, bool disableSound, FFontEngine fontEngine, float duration)
	{
		// The requested scale is halved; touchScale then multiplies the touch area the button
		// computed from that halved scale.
		MenuButton button = new MenuButton(FrameData.get(frame), m_position + offset, scale * 0.5f, m_entityEngine, m_spriteEngine, FAlign.CENTER, FAlign.CENTER, disableSound);
		button.scaleTouchAreaBy(touchScale);
		button.setOrder(m_order);
		if (fontEngine == null)
			fontEngine = m_fontEngine;
		if (shadowText)
			button.addShadowText(text, Vector2.zero, textScale * Main.m_globalSizeScale, fontEngine, FAlign.CENTER, FAlign.CENTER, Color.white);
		else
			button.addText(text, Vector2.zero, textScale * Main.m_globalSizeScale, fontEngine);
		m_buttons.Add(button);
		m_durations.Add(duration);
		return button;
	}

	private void slide(Vector2 from, Vector2 to, int index)
	{
		MenuButton button = m_buttons[index];
		// Running position tweens are removed first, so a new slide replaces an unfinished one
		// instead of both driving the position.
		m_entityEngine.removeEntityTweensWithProperty(button.m_entityId, TweenProperty.position);
		m_entityEngine.addEntityTween(button.m_entityId, TweenProperty.position, TweenStyle.ease_in_out_back, button.originalPosition + from, button.originalPosition + to, m_durations[index], 0f);
	}

	public void animateIn()
	{
		for (int i = 0; i < m_buttons.Count; i++)
			slide(s_slideOffset, Vector2.zero, i);
	}

	public void animateOut()
	{
		// The 500-unit slide offset is not multiplied by the global size scale.
		for (int i = 0; i < m_buttons.Count; i++)
			slide(Vector2.zero, s_slideOffset, i);
	}

	public void destroy()
	{
		for (int i = 0; i < m_buttons.Count; i++)
			m_buttons[i].destroy();
		m_buttons.Clear();
		m_durations.Clear();
	}
}
