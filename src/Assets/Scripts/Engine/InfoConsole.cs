/*
 * Keeps the last 50 log lines, each prefixed with its category name; adding a 51st drops the
 * oldest.
 */
using System.Collections.Generic;

public static class InfoConsole
{
	private const int MAX_LINES = 50;

	public static List<string> s_lines = new List<string>();

	public static void Log(string text, InfoConsoleCategory category)
	{
		s_lines.Add(category + ": " + text);
		if (s_lines.Count > MAX_LINES)
			s_lines.RemoveAt(0);
	}
}
