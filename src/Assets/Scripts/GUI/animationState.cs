/*
 * Enumerates three animation states; none is value 0, so it is the default.
 */
using UnityEngine;

public enum animationState
{
	none,
	starsAnimation,
	idle
}
