/*
 * Pairs a default button name with string-keyed button mappings.
 */
using System.Collections.Generic;

public class ControllerState
{
	public string defaultButton;
	public Dictionary<string, ButtonMapping> button = new Dictionary<string, ButtonMapping>();
}
