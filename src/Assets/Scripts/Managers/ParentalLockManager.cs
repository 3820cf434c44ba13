/// <summary>
/// Lazily created singleton reporting whether the parental lock option is on.
/// </summary>
public class ParentalLockManager
{
	private static ParentalLockManager s_instance;

	public static ParentalLockManager Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new ParentalLockManager();
			return s_instance;
		}
	}

	public bool IsParentalLockEnabled()
	{
		return Options.ParentalLock;
	}
}
