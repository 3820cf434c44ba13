/*
 * Looks up display text by StringID name in a tab-separated English table, which is loaded on the
 * first call and then kept.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Strings
{
	public static Language currentLanguage;

	private static Dictionary<string, string> s_texts;

	public static string get(StringID id)
	{
		if (s_texts == null)
		{
			s_texts = new Dictionary<string, string>();
			TextAsset table = Resources.Load("Strings/strings_en") as TextAsset;
			foreach (string line in table.text.Split('\n'))
			{
				int tab = line.IndexOf('\t');
				// Lines with no tab, or that start with a tab, are skipped. A trailing carriage
				// return is removed and a literal backslash-n becomes a newline; a repeated key
				// keeps its last value.
				if (tab > 0)
				{
					s_texts[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
				}
			}
		}
		string name = id.ToString();
		string text;
		if (s_texts.TryGetValue(name, out text))
		{
			return text;
		}
		// An id missing from the table returns the enum name itself.
		return name;
	}
}
