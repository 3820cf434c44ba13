/// <summary>
/// Lazily created singleton that only records whether the MSDK has finished initialising.
/// </summary>
public class GameCenterManager
{
	private static GameCenterManager s_instance;

	public bool m_isMsdkInitialized;

	public static GameCenterManager Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new GameCenterManager();
			return s_instance;
		}
	}

	public void OnMsdkInitialized()
	{
		m_isMsdkInitialized = true;
	}
}
