// Stand-ins for the ConsoliAds ad service and the PurchaseController in-app billing, which can't be had
// here. Ads are logged and counted; billing always answers unpaid and stores nothing.
using UnityEngine;

public class ConsoliAds
{
	public static ConsoliAds Instance = new ConsoliAds();

	/// <summary>The service's settings: the store addresses.</summary>
	public string moreFunURL = "market://search?q=pub:ShooterStudio";
	public string rateUsURL = "market://details?id=com.shooterstudio.shooter";

	/// <summary>Stand-in only: interstitials shown.</summary>
	public int interstitials;

	public void ShowInterstitial(int sceneIndex)
	{
		interstitials++;
		Debug.Log("ConsoliAds: interstitial shown for scene " + sceneIndex);
	}

	public string MoreFunURL() { return moreFunURL; }
	public string RateUsURL() { return rateUsURL; }
}

public class PurchaseController
{
	public static PurchaseController Instance = new PurchaseController();

	public void BuyProduct(int productIndex)
	{
		Debug.Log("Purchase of product " + productIndex + " failed: not paid");
	}
}
