/*
 * Builds one frame per SpriteFrame value, each a 64×64 placeholder at the origin, except
 * SHOP_SCROLLER_BOUNDS at 609×455. get indexes by the enum's integer value, so the members must
 * run from 0 to count − 1. initializeGameFrames must run before the first get.
 */
using System;

public static class FrameData
{
	public const float PLACEHOLDER_SIZE = 64f;

	private static FFrame[] s_frames;

	public static void initializeGameFrames()
	{
		s_frames = new FFrame[Enum.GetValues(typeof(SpriteFrame)).Length];
		for (int i = 0; i < s_frames.Length; i++)
			s_frames[i] = new FFrame(0, 0, PLACEHOLDER_SIZE, PLACEHOLDER_SIZE);
		s_frames[(int)SpriteFrame.SHOP_SCROLLER_BOUNDS] = new FFrame(0, 0, 609f, 455f);
	}

	public static FFrame get(SpriteFrame frame)
	{
		return s_frames[(int)frame];
	}
}
