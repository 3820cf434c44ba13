/// <summary>
/// No-op IState base; subclasses override only the hooks they need.
/// </summary>
public class State : IState
{
	public virtual void enter(IStatedObject _parent)
	{
	}

	public virtual void execute()
	{
	}

	public virtual void exit()
	{
	}
}
