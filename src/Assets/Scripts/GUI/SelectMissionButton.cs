/*
 * Mission-select button: locked missions show only the frame, while unlocked ones add a 1-based
 * number and three star images.
 */
using UnityEngine;

public class SelectMissionButton : MenuButton
{
	private const int MAX_STARS = 3;

	public bool isLocked;

	public SelectMissionButton(int mission, SpriteFrame frame, Vector2 pos, float scale, float textScale, bool disableSound, int stars, bool unlocked, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
		: base(FrameData.get(frame), pos, scale, entityEngine, spriteEngine, FAlign.CENTER, FAlign.CENTER, disableSound)
	{
		if (!unlocked)
			return;
		addText((mission + 1).ToString(), new Vector2(0f, 5f) * Main.m_globalSizeScale, textScale, fontEngine);
		// The first `stars` images are lit; 2 stars gives on, on, off at x −10, 0 and 10.
		for (int i = 0; i < MAX_STARS; i++)
			addImage(FrameData.get(i < stars ? SpriteFrame.MISSON_BUTTON_STAR_ON : SpriteFrame.MISSON_BUTTON_STAR_OFF), new Vector2((i - 1) * 10f, -10f) * Main.m_globalSizeScale, 0.3f);
	}

	public void setLocked()
	{
		isLocked = true;
	}

	public void setFrame(FFrame frame, bool pressedFrame)
	{
		// Pressed frames go through the base class; otherwise both the normal frame and the sprite
		// are replaced.
		if (pressedFrame)
		{
			setPressedFrame(frame);
			return;
		}
		m_frame = frame;
		m_spriteEngine.setSpriteFrame(spriteId, frame);
	}
}
