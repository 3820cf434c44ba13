/*
 * Lazily created singleton whose Initialize sets Main.isAmazonSetTopBox from a fixed prefix of the
 * device model string.
 */
using UnityEngine;

public class SystemUtils
{
	private static SystemUtils s_instance;

	public static SystemUtils Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new SystemUtils();
			return s_instance;
		}
	}

	public void Initialize()
	{
		Main.isAmazonSetTopBox = SystemInfo.deviceModel.StartsWith("Amazon AFT");
	}
}
