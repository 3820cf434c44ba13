/// <summary>
/// Enumerates actions a popup can trigger; None is zero, the default value.
/// </summary>
public enum PopupAction
{
	None,
	LaunchFlyingRabbit,
	Touch,
	RefillFuel,
	OpenShop,
	UpgradeBat,
	OpenInGameShop,
	BuyBoost,
	BuyBlackHole,
	UnlockPlanet,
	UnlockNext5Mission
}
