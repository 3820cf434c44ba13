/*
 * Collects each frame's touches from Input.touches into m_touches. update only appends, so
 * resetTouchCount has to clear the list between frames or touches pile up. flushTouches clears the
 * list and records every finger still down. update then ignores those fingers until they end or
 * cancel, so a touch in progress at the flush is not reported again.
 */
using System.Collections.Generic;
using UnityEngine;

public static class FTouchManager
{
	public static List<Touch> m_touches = new List<Touch>();

	private static List<int> s_flushedFingers = new List<int>();

	public static void update(bool paused)
	{
		foreach (Touch touch in Input.touches)
		{
			if (s_flushedFingers.Contains(touch.fingerId))
			{
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					s_flushedFingers.Remove(touch.fingerId);
				continue;
			}
			m_touches.Add(touch);
		}
	}

	public static int getFirstTouchId(TouchPhase phase)
	{
		// Returns a position in m_touches, not a fingerId, or −1 if no touch has that phase.
		for (int i = 0; i < m_touches.Count; i++)
			if (m_touches[i].phase == phase)
				return i;
		return -1;
	}

	public static void resetTouchCount()
	{
		m_touches.Clear();
	}

	public static void flushTouches()
	{
		m_touches.Clear();
		foreach (Touch touch in Input.touches)
			if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && !s_flushedFingers.Contains(touch.fingerId))
				s_flushedFingers.Add(touch.fingerId);
	}
}
