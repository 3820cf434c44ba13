/// <summary>
/// Holds four integer crop edges, set all together by the constructor.
/// </summary>
public struct FCrop
{
	public int left;
	public int top;
	public int right;
	public int bottom;

	public FCrop(int _left, int _top, int _right, int _bottom)
	{
		left = _left;
		top = _top;
		right = _right;
		bottom = _bottom;
	}
}
