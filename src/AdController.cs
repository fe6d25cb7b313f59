/*
 * Keeps its instance statically and shows an interstitial ad on request.
 */
using UnityEngine;

public class AdController : MonoBehaviour
{
	public static AdController Instance;

	void Awake()
	{
		Instance = this;
	}

	public void ShowAd()
	{
		AMEvents.Ad.Interstitial.ShowInterstitial ();
	}
}
