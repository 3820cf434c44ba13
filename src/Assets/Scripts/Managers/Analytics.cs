/*
 * Forwards events to MSDK.msdk_LogEvent, but only after init has been called. Earlier events are
 * dropped.
 */
using System.Collections.Generic;

public static class Analytics
{
	private static bool s_initialized;

	public static void init()
	{
		s_initialized = true;
	}

	public static void logEvent(string p_eventName, Dictionary<string, string> p_parameters)
	{
		if (s_initialized)
			MSDK.msdk_LogEvent(p_eventName, p_parameters);
	}
}
