// Stand-in for the Adjust SDK (com.adjust.sdk): analytics, not rebuilt; it logs the events it would send.
using UnityEngine;

namespace com.adjust.sdk
{
	public class Adjust : MonoBehaviour
	{
		public static void trackEvent(AdjustEvent adjust_event)
		{
			string revenue = adjust_event.currency_ == null ? string.Empty : " revenue " + adjust_event.revenue_ + " " + adjust_event.currency_;
			Debug.Log("Adjust: event " + adjust_event.event_token_ + revenue + " (not sent)");
		}
	}

	public class AdjustEvent
	{
		internal string event_token_;
		internal double revenue_;
		internal string currency_;

		public AdjustEvent(string event_token)
		{
			event_token_ = event_token;
		}

		public void setRevenue(double amount, string currency)
		{
			revenue_ = amount;
			currency_ = currency;
		}
	}
}
