/*
 * Builds a header at the top of the screen from a bar sprite, an optional centred title and an
 * optional back button with a controller B shortcut. destroy removes all of them.
 */
using UnityEngine;

public class MenuHeaderBar
{
	public MenuButton m_backButton;

	private FSpriteEngine m_spriteEngine;
	private FFontEngine m_fontEngine;
	private int m_barSpriteId = -1;
	private int m_titleId = -1;

	public MenuHeaderBar(string title, bool hasBackButton, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
	{
		m_spriteEngine = spriteEngine;
		m_fontEngine = fontEngine;

		// The bar centre sits 30 scaled units below the top edge; on a screen 640 pixels high with
		// scale 1 that is y 290.
		float top = Screen.height * 0.5f - 30 * Main.m_globalSizeScale;

		m_barSpriteId = m_spriteEngine.addSprite(new Vector2(0, top), FrameData.get(SpriteFrame.MENU_HEADER_BAR));
		m_spriteEngine.setSpriteScale(m_barSpriteId, Main.m_globalSizeScale);

		if (title != null)
		{
			m_titleId = m_fontEngine.createString(title, new Vector2(0, top), 0.8f * Main.m_globalSizeScale, FAlign.CENTER, FAlign.CENTER);
		}

		if (hasBackButton)
		{
			// Placed 30 scaled units in from the left edge, on the bar's line.
			m_backButton = new MenuButton(FrameData.get(SpriteFrame.MENU_BACK), new Vector2(-Screen.width * 0.5f + 30 * Main.m_globalSizeScale, top), 0.5f, entityEngine, spriteEngine, FAlign.CENTER, FAlign.CENTER, false);
			m_backButton.setPressedFrame(FrameData.get(SpriteFrame.MENU_BACK_PRESSED));
			// The shortcut icon is offset toward the lower right by a third of the button's touch
			// size.
			m_backButton.addControllerShortCut(FrameData.get(SpriteFrame.CONTROLLER_BUTTON_B), new Vector2(m_backButton.touchSize.x / 3, -m_backButton.touchSize.y / 3), -1);
		}
	}

	public void destroy()
	{
		if (m_backButton != null)
		{
			m_backButton.destroy();
		}
		// Set to null so later code checking m_backButton sees it is gone.
		m_backButton = null;

		m_spriteEngine.removeSprite(m_barSpriteId);
		if (m_titleId >= 0)
		{
			m_fontEngine.removeStringWithAnchor(m_titleId);
		}
	}
}
