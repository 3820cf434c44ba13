/*
 * Static helpers for screen size, 0–255 colours, normalising a value into a range, and text
 * formatting.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class ToolBox
{
	public static int getScreenWidth()
	{
		return Screen.width;
	}

	public static int getScreenHeight()
	{
		return Screen.height;
	}

	public static Color getColor(int r, int g, int b, int a)
	{
		// Maps 0–255 channels to 0–1; 255, 128, 0, 255 gives 1, about 0.502, 0, 1.
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static Color getDoubleColor(double r, double g, double b, double a)
	{
		return new Color((float)(r / 255.0), (float)(g / 255.0), (float)(b / 255.0), (float)(a / 255.0));
	}

	public static float getPositionBetween(float value, float min, float max)
	{
		// Equal bounds would divide by zero, so the result becomes a step: 1 at or above the
		// bound, else 0. Otherwise 15 between 10 and 20 gives 0.5, clamped to 0–1.
		if (max == min)
			return value >= max ? 1f : 0f;
		return Mathf.Clamp01((value - min) / (max - min));
	}

	public static string getTimeStringFromSeconds(float seconds)
	{
		// Truncates to whole seconds and leaves minutes unpadded: 125.7 gives 2:05, and 3725 gives
		// 62:05.
		int total = (int)seconds;
		return (total / 60) + ":" + (total % 60).ToString("00");
	}

	public static string DictionaryToString(Dictionary<string, string> dictionary, string title)
	{
		StringBuilder sb = new StringBuilder(title);
		foreach (KeyValuePair<string, string> pair in dictionary)
			sb.Append("\n  ").Append(pair.Key).Append(": ").Append(pair.Value);
		return sb.ToString();
	}

	public static void SortAllMeshes(Transform root)
	{
	}
}
