/// <summary>
/// Enumerates which property a tween animates and which easing curve it follows; both enums are
/// plain value lists.
/// </summary>
public enum TweenProperty
{
	position,
	scale,
	child_rot,
	rgb,
	alpha,
	child_scale,
	local_rot,
	child_and_local_rot,
	child_and_local_scale
}

/// <summary>
/// Members take implicit values 0 to 9 in order, so inserting one shifts every later value.
/// </summary>
public enum TweenStyle
{
	linear,
	in_out_quad,
	in_quad,
	out_quad,
	in_out_cubic,
	out_bounce,
	ease_in_back,
	ease_out_back,
	ease_in_out_back,
	out_elastic
}
