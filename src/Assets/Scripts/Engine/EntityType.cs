/// <summary>
/// Lists the kinds of entity FEntityEngine can create; UiElement is the only one.
/// </summary>
public enum EntityType
{
	UiElement
}
