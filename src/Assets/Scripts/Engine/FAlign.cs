/// <summary>
/// Lists alignment choices; FFontEngine uses LEFT, CENTER or RIGHT horizontally and TOP, BOTTOM or
/// anything else as centred vertically.
/// </summary>
public enum FAlign
{
	LEFT,
	CENTER,
	RIGHT,
	TOP,
	BOTTOM
}
