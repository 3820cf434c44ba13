using System.Collections.Generic;

public static class InfoConsole
{
	private const int MAX_LINES = 50;

	public static List<string> m_lines = new List<string>();

	public static void Log(string text, InfoConsoleCategory category)
	{
		m_lines.Add(category + ": " + text);
		if (m_lines.Count > MAX_LINES)
			m_lines.RemoveAt(0);
	}
}
