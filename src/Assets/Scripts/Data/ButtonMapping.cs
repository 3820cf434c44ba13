/// <summary>
/// Holds four direction names, one string each for left, right, up and down.
/// </summary>
public struct ButtonMapping
{
	public string left;
	public string right;
	public string up;
	public string down;
}
