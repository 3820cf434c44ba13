/// <summary>
/// Names a sort axis, x, y or z, with underlying values 0 to 2.
/// </summary>
public enum SortAxis
{
	x,
	y,
	z
}
