// Stand-in for the MM billing plugin (Mogenplus.MMPluginAndroid): a billing service, so every charge and every
// order check answers unpaid through the failure event. Only a test may set s_answerPaid, or s_answerCanceled
// (answered through the cancel event). Calls and answers are reported through s_report.
using System;

namespace Mogenplus
{
	public static class MMPluginAndroid
	{
		public static event Action<string> onChargeSuccess;
		public static event Action<string> onChargeFailed;
		public static event Action<string> onChargeCanceled;

		public static Action<string> s_report;
		public static bool s_answerPaid;
		public static bool s_answerCanceled;

		public static void charge(string payCode, string orderId)
		{
			answer("charge " + payCode + " order " + orderId, orderId);
		}

		public static void checkChargeStatus(string orderId)
		{
			answer("checkChargeStatus " + orderId, orderId);
		}

		private static void answer(string call, string orderId)
		{
			if (s_report != null)
				s_report("billing: " + call + " -> " + (s_answerPaid ? "paid" : s_answerCanceled ? "canceled" : "unpaid"));
			Action<string> handler = s_answerPaid ? onChargeSuccess : s_answerCanceled ? onChargeCanceled : onChargeFailed;
			if (handler != null)
				handler(orderId);
		}
	}
}
