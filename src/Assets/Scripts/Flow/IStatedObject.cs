/// <summary>
/// Empty marker for owners passed to IState.enter, such as StateMachine.
/// </summary>
public interface IStatedObject
{
}
