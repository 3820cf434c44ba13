/*
 * Lists gadget upgrade categories, with ALL as value 0 ahead of FUEL, ROCKET and ARM.
 */
using UnityEngine;

public enum UpgradeGadgetCategory
{
	ALL,
	FUEL,
	ROCKET,
	ARM
}
