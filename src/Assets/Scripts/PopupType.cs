/// <summary>
/// Enumerates popup kinds; InAppPurchaseProcessing is zero, so a default Popup has that type.
/// </summary>
public enum PopupType
{
	InAppPurchaseProcessing,
	GearShopConfirmBuy,
	GreetingImage,
	LevelUnlock,
	TextWhileActionNotCompleted,
	Alert,
	Question,
	MissionlUnlockWhen3Star,
	RemindBlackHole,
	ExitConfirmation
}
