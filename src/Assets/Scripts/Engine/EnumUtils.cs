/*
 * Helpers for enums. GetCount counts distinct values, so members that share a value count once.
 * Str2Enum parses an exact, case-sensitive name.
 */
using System;
using System.Collections.Generic;

public static class EnumUtils
{
	public static int GetCount<T>()
	{
		return new HashSet<T>((T[])Enum.GetValues(typeof(T))).Count;
	}

	public static T Str2Enum<T>(string name)
	{
		return (T)Enum.Parse(typeof(T), name);
	}
}
