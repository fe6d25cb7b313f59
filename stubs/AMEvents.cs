// Stand-in for the ad service: showing an interstitial and disabling the banner only log.
using UnityEngine;

namespace AMEvents
{
	public static class Ad
	{
		public static class Interstitial
		{
			public static void ShowInterstitial() => Debug.Log("ad: interstitial shown");
		}

		public static class Banner
		{
			public static void DisableAd() => Debug.Log("ad: banner disabled");
		}
	}
}
