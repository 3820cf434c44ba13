/// <summary>
/// Categories whose names prefix InfoConsole lines; Trackings is the only member.
/// </summary>
public enum InfoConsoleCategory
{
	Trackings
}
