// Stand-in for MSDK, the maker's mobile SDK (native plugin): initialisation, pause/resume, device language,
// IAP products and tracking events. Nothing leaves the machine; events are reported through s_report.
using System;
using System.Collections.Generic;

public static class MSDK
{
	public enum msdk_Mode { MSDK_DEBUG, MSDK_RELEASE }

	public class msdk_InitializationFields
	{
		public int minLogLevel;
		public msdk_Mode mode;
		public string sqliteKey;
		public IntPtr vm;
		public IntPtr androidActivity;
		public string googlePlayDeveloperPublicKey;
	}

	public struct msdk_IAPProduct
	{
		public string m_productIdentifier;
		public float m_price;
	}

	public static Action<string> s_report;
	public static msdk_IAPProduct[] s_products = new msdk_IAPProduct[0];

	private static void report(string line)
	{
		if (s_report != null)
			s_report(line);
	}

	public static void InitializationFields_Init(msdk_InitializationFields fields)
	{
		fields.minLogLevel = 0;
		fields.mode = msdk_Mode.MSDK_DEBUG;
	}

	public static void msdk_Init(msdk_InitializationFields fields) { report("init " + fields.mode); }

	public static void msdk_Pause() { report("pause"); }
	public static void msdk_Resume() { report("resume"); }

	public static void msdk_Uninit() { report("uninit"); }

	public static string DeviceLanguageCode()
	{
		return UnityEngine.AndroidJavaObject.s_language.ToUpperInvariant();
	}

	public static msdk_IAPProduct[] IAPManager_GetProducts()
	{
		return (msdk_IAPProduct[])s_products.Clone();
	}

	public static void msdk_LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> kv in parameters)
			pairs.Add(kv.Key + "=" + kv.Value);
		report("event " + eventName + " {" + string.Join(", ", pairs) + "}");
	}
}
