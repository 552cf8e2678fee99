// Stand-in for the Chartboost ads SDK (ChartboostSDK.Chartboost, CBLocation): no ad is ever available.
using UnityEngine;

namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		private readonly string m_name;

		private CBLocation(string name) { m_name = name; }

		public override string ToString() { return m_name; }
	}

	public static class Chartboost
	{
		public static void CreateWithAppId(string appId, string appSignature)
		{
			Debug.Log("Chartboost: started");
		}

		/// <summary>
		/// Empty in this stub; the real SDK fetches and caches an interstitial for that location.
		/// </summary>
		public static void cacheInterstitial(CBLocation location) { }

		public static void showInterstitial(CBLocation location)
		{
			Debug.Log("Chartboost: no interstitial available at " + location);
		}

		public static bool hasMoreApps(CBLocation location) { return false; }

		public static void showMoreApps(CBLocation location)
		{
			Debug.Log("Chartboost: no more apps available at " + location);
		}
	}
}
