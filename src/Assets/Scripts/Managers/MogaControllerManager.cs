/*
 * A lazily created singleton that polls controller status into two public flags.
 */
using UnityEngine;

public class MogaControllerManager
{
	private static MogaControllerManager s_instance;

	public bool m_isMogaControllerConnected;
	public bool m_isControllerConnected;

	public static MogaControllerManager Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new MogaControllerManager();
			return s_instance;
		}
	}

	public void checkBtControllerStatus()
	{
		// Asks a Java activity class, through a static call, for a connection state; only a result
		// of 1 counts as connected.
		using (AndroidJavaClass ajc = new AndroidJavaClass("com.valdemex.mobilesdk.MobileSDKActivity"))
			m_isMogaControllerConnected = ajc.CallStatic<int>("getMogaConnectionState") == 1;

		m_isControllerConnected = false;
		string[] names = Input.GetJoystickNames();
		for (int i = 0; i < names.Length; i++)
		{
			// Any non-empty joystick name marks a controller as connected; empty entries are
			// skipped.
			if (names[i].Length > 0)
			{
				m_isControllerConnected = true;
			}
		}
	}
}
