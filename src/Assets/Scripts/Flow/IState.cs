/// <summary>
/// State contract: enter with its owner, execute each update, exit when replaced.
/// </summary>
public interface IState
{
	void enter(IStatedObject _parent);
	void execute();
	void exit();
}
