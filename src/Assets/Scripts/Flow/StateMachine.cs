/// <summary>
/// Defers state changes: changeState only records the target. The next update exits the current
/// state, keeps it as previous, and enters the new one, passing itself as owner.
/// </summary>
public class StateMachine : IStatedObject
{
	/// <summary>
	/// Shared by every instance; holds the latest target requested on any machine.
	/// </summary>
	private static IState s_nextState;

	private IState m_currentState;
	private IState m_previousState;
	private IState m_nextState;
	private bool m_waitingForStateChange;

	public static IState getnextState()
	{
		return s_nextState;
	}

	public IState getCurrentState()
	{
		return m_currentState;
	}

	public IState getPreviousState()
	{
		return m_previousState;
	}

	public bool isWaitingForStateChange()
	{
		return m_waitingForStateChange;
	}

	public void changeState(IState newState)
	{
		m_nextState = newState;
		s_nextState = newState;
		m_waitingForStateChange = true;
	}

	public void revertToPreviousState()
	{
		// With no previous state this changes to null: the current state exits and nothing
		// replaces it.
		changeState(m_previousState);
	}

	public void update(bool execute)
	{
		if (m_waitingForStateChange)
		{
			m_waitingForStateChange = false;
			IState next = m_nextState;
			m_nextState = null;
			if (m_currentState != null)
			{
				m_currentState.exit();
				m_previousState = m_currentState;
			}
			m_currentState = next;
			if (m_currentState != null)
				m_currentState.enter(this);
		}
		// If enter requested another change, execute is skipped on this update and that change
		// runs on the next one.
		if (execute && m_currentState != null && !m_waitingForStateChange)
			m_currentState.execute();
	}

	public void destroy()
	{
		if (m_currentState != null)
			m_currentState.exit();
		m_currentState = null;
		m_previousState = null;
		m_nextState = null;
		m_waitingForStateChange = false;
	}
}
