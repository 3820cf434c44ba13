/*
 * Extends ImageButton with pressed, highlighted and inactive frames, a short-lived release flag,
 * optional blinking and an optional controller shortcut sprite. handleTouch turns touch events
 * into isDown and a release, and updateFrame then picks the frame to show. update ages the release
 * flag and drives the blink. Callers poll wasReleased, and update must run every frame or a touch
 * release never clears.
 */
using UnityEngine;

public class MenuButton : ImageButton
{
	private const int BLINK_TICKS = 10;

	public bool isDown;
	public bool isVisible = true;
	public bool disableSound;

	private FFrame m_pressedFrame;
	private FFrame m_inactiveFrame;
	private bool m_hasInactiveFrame;
	private bool m_highlighted;
	private bool m_wasReleased;
	private bool m_releaseSeen;
	private int m_releaseTick = -1;
	private bool m_blink;
	private int m_blinkTicks;
	private int m_shortCutSpriteId = -1;

	public MenuButton(FFrame frame, Vector2 pos, float scale, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FAlign hAlign, FAlign vAlign, bool disableSound)
		: base(frame, pos, scale, entityEngine, spriteEngine, hAlign, vAlign, disableSound)
	{
		// Until setPressedFrame is called, the pressed and normal frames are the same, so pressing
		// shows no change.
		m_pressedFrame = frame;
		this.disableSound = disableSound;
	}

	public MenuButton(FFrame frame, Vector2 pos, float scale, FEntityEngine entityEngine, FSpriteEngine spriteEngine)
		: this(frame, pos, scale, entityEngine, spriteEngine, FAlign.CENTER, FAlign.CENTER, false)
	{
	}

	/// <summary>
	/// True after a touch release that update has not yet expired, or when true was assigned during
	/// the current global tick. Assigning false clears both sources.
	/// </summary>
	public bool wasReleased
	{
		get { return m_wasReleased || m_releaseTick == Main.globalTicks; }
		set
		{
			m_releaseTick = value ? Main.globalTicks : -1;
			// Assigning true never sets the touch flag itself; it only keeps an existing one.
			m_wasReleased = m_wasReleased && value;
		}
	}

	public void setPressedFrame(FFrame frame)
	{
		m_pressedFrame = frame;
		updateFrame();
	}

	public void setInActiveFrame(FFrame frame)
	{
		m_inactiveFrame = frame;
		m_hasInactiveFrame = true;
		updateFrame();
	}

	private void updateFrame()
	{
		// Priority: the inactive frame when disabled and one was set, then the pressed frame while
		// held or highlighted, otherwise the normal frame.
		if (!active && m_hasInactiveFrame)
			m_spriteEngine.setSpriteFrame(spriteId, m_inactiveFrame);
		else if (isDown || m_highlighted)
			m_spriteEngine.setSpriteFrame(spriteId, m_pressedFrame);
		else
			m_spriteEngine.setSpriteFrame(spriteId, m_frame);
	}

	public void setActive(bool value, bool updateVisual = true)
	{
		active = value;
		// Disabling drops any held press, so the button cannot complete a release afterwards.
		if (!active)
			isDown = false;
		if (updateVisual)
			updateFrame();
	}

	public void setVisibility(bool visible)
	{
		isVisible = visible;
		if (!visible)
			isDown = false;
		m_entityEngine.setEntityVisibility(m_entityId, visible);
		// The shortcut icon shows only when the button is visible and a controller is connected at
		// the time of the call.
		if (m_shortCutSpriteId >= 0)
			Main.m_shortCutSpriteEngine.setSpriteVisibility(m_shortCutSpriteId, visible && ControllerMapping.isControllerConnected());
	}

	public void setScale(float scale)
	{
		// The argument is multiplied by the global size scale, so callers pass the unscaled value,
		// such as m_scale.
		m_spriteEngine.setSpriteScale(spriteId, scale * Main.m_globalSizeScale);
	}

	public void setHighlightedBackground(bool highlighted)
	{
		m_highlighted = highlighted;
		updateFrame();
	}

	public void setPosition(Vector2 pos)
	{
		m_entityEngine.setEntityPosition(m_entityId, pos);
	}

	public void setOrder(int order)
	{
		m_spriteEngine.setSpriteOrder(spriteId, order);
	}

	public int addShadowText(string text, Vector2 offset, float scale, FFontEngine fontEngine, FAlign hAlign, FAlign vAlign, Color color)
	{
		int textId = fontEngine.createDropShadowString(text, originalPosition + offset, scale, color, hAlign, vAlign);
		registerText(textId, fontEngine, offset);
		return textId;
	}

	public void setTextColor(Color color)
	{
		// Relies on m_textIds and m_textEngines being parallel lists with matching indexes.
		for (int i = 0; i < m_textIds.Count; i++)
			m_textEngines[i].setStringColor(m_textIds[i], color);
	}

	public void setTextOffset(Vector2 offset)
	{
		for (int i = 0; i < m_textIds.Count; i++)
			m_textEngines[i].m_spriteEngine.setSpritePosition(m_textIds[i], offset, true);
	}

	public int addImage(FFrame frame, Vector2 offset, float scale = 1f, int order = 0)
	{
		int imageId = m_entityEngine.createEntitySprite(m_entityId, m_spriteEngine, offset, frame);
		// The image scale combines its own factor, the button scale and the global size scale: 1 *
		// 0.5 * 2 gives 1.
		m_spriteEngine.setSpriteScale(imageId, scale * m_scale * Main.m_globalSizeScale);
		m_spriteEngine.setSpriteOrder(imageId, order);
		return imageId;
	}

	public int addControllerShortCut(FFrame frame, Vector2 offset, int order = -1)
	{
		// The shortcut sprite lives in the shared shortcut engine, not the button's own engine,
		// and only the most recently added one is tracked.
		m_shortCutSpriteId = m_entityEngine.createEntitySprite(m_entityId, Main.m_shortCutSpriteEngine, offset, frame);
		Main.m_shortCutSpriteEngine.setSpriteOrder(m_shortCutSpriteId, order);
		Main.m_shortCutSpriteEngine.setSpriteVisibility(m_shortCutSpriteId, isVisible && ControllerMapping.isControllerConnected());
		return m_shortCutSpriteId;
	}

	public void Blink(bool blink)
	{
		m_blink = blink;
		m_blinkTicks = 0;
		if (!blink)
			m_entityEngine.setEntityAlpha(m_entityId, 1f);
	}

	public void playSound(bool fromController)
	{
		// Plays the click only for controller activation; touch releases play it in handleTouch.
		if (fromController && !disableSound)
			Main.m_soundEngine.playSound(AudioStorage.get(HSound.BUTTON), 1f, false);
	}

	public override void handleTouch(TouchEventType type, bool inside, int touchId)
	{
		// A hidden or inactive button ignores touches and clears any pending press.
		if (!active || !isVisible)
		{
			isDown = false;
			return;
		}
		switch (type)
		{
			case TouchEventType.press:
			case TouchEventType.rollIn:
				isDown = true;
				break;
			case TouchEventType.release:
				// A release counts as a click only if the press started on this button or rolled
				// into it.
				if (isDown)
				{
					m_wasReleased = true;
					m_releaseSeen = false;
					if (!disableSound)
						Main.m_soundEngine.playSound(AudioStorage.get(HSound.BUTTON), 1f, false);
				}
				isDown = false;
				break;
			case TouchEventType.releaseOutside:
			case TouchEventType.rollOut:
				isDown = false;
				break;
		}
		updateFrame();
	}

	public override void update()
	{
		// Two-step expiry: the first update after a release marks it seen and the second clears
		// it, so the release stays readable across one update.
		if (m_wasReleased)
		{
			if (m_releaseSeen)
			{
				m_wasReleased = false;
				m_releaseSeen = false;
			}
			else
			{
				m_releaseSeen = true;
			}
		}
		if (m_blink)
		{
			m_blinkTicks++;
			// Integer division gives 10-tick phases: ticks 1 to 9 show full alpha, 10 to 19 show
			// 0.4, and 20 to 29 show full again.
			m_entityEngine.setEntityAlpha(m_entityId, (m_blinkTicks / BLINK_TICKS) % 2 == 0 ? 1f : 0.4f);
		}
	}
}
