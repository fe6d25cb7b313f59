/*
 * Fills store prices and titles for three consumable gold packs and four non-consumable items. It
 * polls UnityIAPShop every half second, because the store may not be initialised when the scene
 * starts. Buy methods pass an index to UnityIAPShop only once the store is initialised; otherwise
 * they open the shop view of the current scene with a no-network panel. Every five seconds it also
 * hides the banner if the first non-consumable is owned. If a fail_inapp key exists, it shows an
 * ad outside game2 and deletes the key. RestreClick reruns Start after a restore.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System;
 

public class InappController : MonoBehaviour {
	// PUBLIC INSTANCE VARIABLES
	public static bool isPurshasePaid = false;
	/// Purchase button.  This causes the purchase to happen.
	public GameObject[] BuyButtons;
	/// The Green OK that shows if the user has purchased the item
	public GameObject[] GreenOk;
	/// A ui label showing the information obtained from the store about the cost of the item
	public Text[] Prices,Titles,Discription;
	public Text RestoreText;
	public GameObject NoNet,NormalsInnap;
	bool getInit;
	public Text GoldForRewardedVideo;


	void Start() {
		// This repeats for as long as the object lives, keeping the labels and the owned-item
		// buttons current.
		InvokeRepeating ("GetPriceAndLabels", 0.5f, 0.5f);
		if (UnityIAPShop.Instance.IsNonConsumablePurchased (0)) {
			AMEvents.Ad.Banner.DisableAd ();
		}

		RestoreText.text = Localizator.GetString ("cancel_purchase");
		// The first check runs after 5 s, then every 5 s.
		InvokeRepeating ("CheckInnaps", 5, 5);
	}

	void GetPriceAndLabels()
	{
		// Either the first non-consumable being owned or a NoAds preference above 0 hides the
		// banner.
		if (UnityIAPShop.Instance.IsNonConsumablePurchased (0) || PlayerPrefsHelper.GetInt("NoAds", 0) > 0) {
			AMEvents.Ad.Banner.DisableAd ();
		}
		// Shows the configured reward with a leading plus, so 50 becomes +50.
		GoldForRewardedVideo.text = "+" + GCCconfigsHandler.GetParamConfigToInt ("GoldVideoReward");

		if (UnityIAPShop.Instance.IsInitialized ()) {
			//CONSUMABLE
			Prices [0].text = UnityIAPShop.Instance.GetConsumableData (0).metadata.localizedPriceString;
			Titles [0].text = UnityIAPShop.Instance.GetConsumableData (0).metadata.localizedTitle;
			// Store titles can carry an app name in brackets. When it is present, the title is cut
			// to the length of the given English name, which is 16 characters for Medium Gold
			// Pack.
			if (Titles [0].text.Contains ("(Robot Fighting 2 - Minibots 3D)")) {
				Titles [0].text = Titles [0].text.Substring (0, "Medium Gold Pack".Length);
			}

			Prices [1].text = UnityIAPShop.Instance.GetConsumableData (1).metadata.localizedPriceString;
			Titles [1].text = UnityIAPShop.Instance.GetConsumableData (1).metadata.localizedTitle;
			if (Titles [1].text.Contains ("(Robot Fighting 2 - Minibots 3D)")) {
				Titles [1].text = Titles [1].text.Substring (0, "Large Gold Pack".Length);
			}
			// Consumable 2 goes to slot 3, because slot 2 holds non-consumable 0.
			Prices [3].text = UnityIAPShop.Instance.GetConsumableData (2).metadata.localizedPriceString;
			Titles [3].text = UnityIAPShop.Instance.GetConsumableData (2).metadata.localizedTitle;
			if (Titles [3].text.Contains ("(Robot Fighting 2 - Minibots 3D)")) {
				Titles [3].text = Titles [3].text.Substring (0, "Enormous Gold Pack".Length);
			}

			// NO ADS
			Prices [2].text = UnityIAPShop.Instance.GetNonConsumableData (0).metadata.localizedPriceString;
			Titles [2].text = UnityIAPShop.Instance.GetNonConsumableData (0).metadata.localizedTitle;
			if (Titles [2].text.Contains ("(Robot Fighting 2 - Minibots 3D)")) {
				Titles [2].text = Titles [2].text.Substring (0, "No Ads".Length);
			}

			// RARE BOT PACKS
			Prices [4].text = UnityIAPShop.Instance.GetNonConsumableData (1).metadata.localizedPriceString;
			Titles [4].text = UnityIAPShop.Instance.GetNonConsumableData (1).metadata.localizedTitle;
			if (Titles [4].text.Contains ("(Robot Fighting 2 - Minibots 3D)")) {
				Titles [4].text = Titles [4].text.Substring (0, "Rare Minibots Set 1".Length);
			}

			Prices [5].text = UnityIAPShop.Instance.GetNonConsumableData (2).metadata.localizedPriceString;
			Titles [5].text = UnityIAPShop.Instance.GetNonConsumableData (2).metadata.localizedTitle;
			if (Titles [5].text.Contains ("(Robot Fighting 2 - Minibots 3D)")) {
				Titles [5].text = Titles [5].text.Substring (0, "Rare Minibots Set 2".Length);
			}

			Prices [6].text = UnityIAPShop.Instance.GetNonConsumableData (3).metadata.localizedPriceString;
			Titles [6].text = UnityIAPShop.Instance.GetNonConsumableData (3).metadata.localizedTitle;
			if (Titles [6].text.Contains ("(Robot Fighting 2 - Minibots 3D)")) {
				Titles [6].text = Titles [6].text.Substring (0, "Exclusive Minibots Set".Length);
			}
		}


		// Buttons and green ticks follow non-consumables 0 to 3, so both arrays need at least four
		// entries. This runs even before the store is initialised.
		for (int i = 0; i < 4; i++) {
			BuyButtons[i].SetActive (!UnityIAPShop.Instance.IsNonConsumablePurchased (i));
			GreenOk[i].SetActive (UnityIAPShop.Instance.IsNonConsumablePurchased (i));
		}
	}


	void CheckInnaps()
	{
		if (UnityIAPShop.Instance.IsNonConsumablePurchased (0)) {
			AMEvents.Ad.Banner.DisableAd ();
		}
		// A stored fail_inapp key leads to one ad, outside the game2 scene, and is then deleted,
		// so each key produces at most one ad.
		if (PlayerPrefs.HasKey ("fail_inapp")) {
			if (!SceneManager.GetActiveScene ().name.Equals ("game2")) {
				AdController.Instance.ShowAd ();
			}
			PlayerPrefsHelper.DeleteKey ("fail_inapp");
			Debug.Log ("show fake ad");
		}
	}

	void Update() {
		
	}

	void OnDisable () {
	}



	// BUY METHODS
	public void BuyNoAds()
	{
		// Every buy method follows this pattern: buy by index when the store is ready, otherwise
		// show the network-failure panel.
		if (UnityIAPShop.Instance.IsInitialized ()) {
			UnityIAPShop.Instance.BuyNonConsumable (0);
		} else {
			showNetFail ();
		}
	}

	public void BuySmallGoldPack()
	{
		if (UnityIAPShop.Instance.IsInitialized ()) {
			UnityIAPShop.Instance.BuyConsumable (0);
		} else {
			showNetFail ();
		}
	}

	public void BuyMediumGoldPack()
	{
		if (UnityIAPShop.Instance.IsInitialized ()) {
			UnityIAPShop.Instance.BuyConsumable(1);
		} else {
			showNetFail ();
		}
	}

	public void BuyLargeGoldPack()
	{
		if (UnityIAPShop.Instance.IsInitialized ()) {
			UnityIAPShop.Instance.BuyConsumable(2);
		} else {
			showNetFail ();
		}
	}

	public void BuyRarePack1()
	{
		if (UnityIAPShop.Instance.IsInitialized ()) {
			UnityIAPShop.Instance.BuyNonConsumable(1);
		} else {
			showNetFail ();
		}
	}

	public void BuyRarePack2()
	{
		if (UnityIAPShop.Instance.IsInitialized ()) {
			UnityIAPShop.Instance.BuyNonConsumable(2);
		} else {
			showNetFail ();
		}
	}

	public void BuyRarePack3()
	{
		if (UnityIAPShop.Instance.IsInitialized ()) {
			UnityIAPShop.Instance.BuyNonConsumable(3);
		} else {
			showNetFail ();
		}
	}

	/// <summary>
	/// In the menu scene this switches MenuController to its in-app page. In any other scene it
	/// sets GameMenuControl.shop, so that Update there opens the shop window. The normal content is
	/// then swapped for the no-network panel.
	/// </summary>
	void showNetFail()
	{
		if (SceneManager.GetActiveScene ().name == "menu") {
			MenuController.Instance.MenuType = MenuController.enMenuType.inapp;
		} else {
			GameMenuControl.Instance.shop = true;
		}
		NoNet.SetActive (true);
		NormalsInnap.SetActive (false);
	}

	/// <summary>
	/// Restores the normal shop content, then shows an ad unless the active scene is game2.
	/// </summary>
	public void closeNetFail()
	{
		MySoundPlayer.Instance.Play ("click");
		NoNet.SetActive (false);
		NormalsInnap.SetActive (true);
		if (!SceneManager.GetActiveScene().name.Equals("game2")) {
			AdController.Instance.ShowAd ();
		}
	}

	/// <summary>
	/// The restore result is not awaited; calling Start again after 4 s refreshes the banner state
	/// and labels. Because Start calls InvokeRepeating, each restore adds another half-second and
	/// five-second repetition alongside the existing ones.
	/// </summary>
	public void RestreClick()
	{
		UnityIAPShop.Instance.RestorePurchases ();
		Invoke ("Start", 4f);
	}


}
