// Stand-in for the billing service: a fixed catalogue that answers unpaid. Nothing is owned unless a test's own
// call sets Purchased, every purchase fails and leaves "fail_inapp", and a restore restores nothing.
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityIAPShop
{
	public static UnityIAPShop Instance = new UnityIAPShop();
	public bool disableInAppPurchase;
	public bool[] Purchased = new bool[4];

	Product[] consumables = { Item("Medium Gold Pack", "$0.99"), Item("Large Gold Pack", "$2.99"), Item("Enormous Gold Pack", "$4.99") };
	Product[] nonConsumables = { Item("No Ads", "$1.99"), Item("Rare Bot Set 1", "$2.99"), Item("Rare Bot Set 2", "$2.99"), Item("Exclusive Bot Set", "$4.99") };

	static Product Item(string title, string price) => new Product { metadata = new ProductMetadata { localizedTitle = title, localizedPriceString = price } };

	/// <summary>The store answers only while the device has a network.</summary>
	public bool IsInitialized() => Application.internetReachability != NetworkReachability.NotReachable;
	public Product GetConsumableData(int index) => consumables[index];
	public Product GetNonConsumableData(int index) => nonConsumables[index];
	public bool IsNonConsumablePurchased(int index) => Purchased[index];
	public void BuyConsumable(int index) => Fail(consumables[index]);
	public void BuyNonConsumable(int index) => Fail(nonConsumables[index]);
	public void RestorePurchases() => Debug.Log("store: nothing to restore");

	void Fail(Product product)
	{
		Debug.Log("store: purchase of " + product.metadata.localizedTitle + " failed");
		PlayerPrefs.SetInt("fail_inapp", 1);
	}
}
