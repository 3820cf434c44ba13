/*
 * Wraps paid purchases through MMPluginAndroid. The Type enum indexes the parallel tables of
 * product names, prices, coin amounts and pay codes, and several alias names share values 5 and 6.
 * charge saves a pending order id in PlayerPrefs, marks the product as being purchased and starts
 * the charge. The registered handlers then clear that mark, run the caller's success, failure or
 * cancel action, and on success remove the pending id.
 */
using System;
using Mogenplus;
using UnityEngine;

public static class IAP
{
	public enum Type
	{
		COINS_MINIPACK = 0,
		COINS_STARTERPACK = 1,
		COINS_MEGAPACK = 2,
		COINS_SUPERMEGAPACK = 3,
		COINS_SUPERDUPERSUPERMEGAPACK = 4,
		UNLOCK_BONUS_LEVELS = 5,
		UNLOCK_SPECIFIC_LEVEL = 6,
		UNLOCK_5_LEVELS = UNLOCK_BONUS_LEVELS,
		iOSIAPUnlockLevelSet = UNLOCK_BONUS_LEVELS,
		UNLOCK_PLANET = UNLOCK_SPECIFIC_LEVEL,
		iOSIAPUnlockPlanet = UNLOCK_SPECIFIC_LEVEL
	}

	public static string[] packName = { "coins_minipack", "coins_starterpack", "coins_megapack", "coins_supermegapack", "coins_superdupersupermegapack", "unlock_5_levels", "unlock_planet" };
	public static float[] prices = { 2f, 6f, 11f, 18f, 30f, 6f, 12f };
	/// <summary>
	/// Indexed by Type. COINS_MINIPACK (0) gives 200 coins and COINS_MEGAPACK (2) gives 1400.
	/// </summary>
	public static int[] coinsPerPack = { 200, 700, 1400, 2500, 4500 };

	private static string[] s_payCodes = { "30000881000001", "30000881000002", "30000881000003", "30000881000004", "30000881000005", "30000881000006", "30000881000007" };

	public static Type chargeType;
	public static int quantity;
	public static string orderId;

	private static Action s_onSuccess;
	private static Action s_onFailed;
	private static Action s_onCanceled;

	public static void charge(Type p_type)
	{
		// Takes the quantity from coinsPerPack at the type's index.
		charge(p_type, coinsPerPack[(int)p_type]);
	}

	public static void charge(Type p_type, int p_quantity)
	{
		chargeType = p_type;
		quantity = p_quantity;
		// The order id is tick count, type and quantity joined by dashes, for example
		// "<ticks>-2-1400". It is appended to a '|'-terminated list and saved immediately, before
		// the charge starts.
		orderId = DateTime.Now.Ticks + "-" + (int)p_type + "-" + p_quantity;
		PlayerPrefs.SetString("PenddingOrders", PlayerPrefs.GetString("PenddingOrders") + orderId + "|");
		PlayerPrefs.Save();
		// Marks the product as in flight. Each handler below removes it using the last charged
		// type, not the order id it receives.
		InAppPurchasesManager.Instance.purchasingProducts.Add(packName[(int)p_type]);
		MMPluginAndroid.charge(s_payCodes[(int)p_type], orderId);
	}

	public static void registerChargeEvent(Action p_success, Action p_failed, Action p_canceled)
	{
		s_onSuccess = p_success;
		s_onFailed = p_failed;
		s_onCanceled = p_canceled;
		// The static handlers are added to the plugin events, and the caller's actions are kept
		// for them to invoke.
		MMPluginAndroid.onChargeSuccess += onChargeSuccess;
		MMPluginAndroid.onChargeFailed += onChargeFailed;
		MMPluginAndroid.onChargeCanceled += onChargeCanceled;
	}

	public static void unregisterChargeEvent(Action p_success, Action p_failed, Action p_canceled)
	{
		MMPluginAndroid.onChargeSuccess -= onChargeSuccess;
		MMPluginAndroid.onChargeFailed -= onChargeFailed;
		MMPluginAndroid.onChargeCanceled -= onChargeCanceled;
		s_onSuccess = null;
		s_onFailed = null;
		s_onCanceled = null;
	}

	public static void removeOrderId(string p_orderId)
	{
		// Removes the exact "id|" entry from the saved pending list. An unknown id leaves the list
		// unchanged.
		PlayerPrefs.SetString("PenddingOrders", PlayerPrefs.GetString("PenddingOrders").Replace(p_orderId + "|", string.Empty));
		PlayerPrefs.Save();
	}

	private static void onChargeSuccess(string p_orderId)
	{
		InAppPurchasesManager.Instance.purchasingProducts.Remove(packName[(int)chargeType]);
		s_onSuccess();
		// Only a successful charge clears the pending order id, and it does so after the success
		// action runs.
		removeOrderId(p_orderId);
	}

	private static void onChargeFailed(string p_orderId)
	{
		InAppPurchasesManager.Instance.purchasingProducts.Remove(packName[(int)chargeType]);
		s_onFailed();
	}

	private static void onChargeCanceled(string p_orderId)
	{
		InAppPurchasesManager.Instance.purchasingProducts.Remove(packName[(int)chargeType]);
		s_onCanceled();
	}
}
