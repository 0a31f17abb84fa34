/*
 * Shows an interstitial ad on start unless a stored remove-ads flag is set. Button handlers open
 * the ad SDK's more-apps and rate pages or start the remove-ads purchase.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{
    //===========================================================================================

    // Use this for initialization
    void Start()
    {
        // A missing key reads as 0, so a fresh install sees the ad; any nonzero value skips it.
        if (PlayerPrefs.GetInt("remove_ads", 0) == 0)
        {
            ConsoliAds.Instance.ShowInterstitial(0);
        }
    }

    //===========================================================================================

    public void MoreApps()
    {
        Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
    }

    //===========================================================================================

    public void RateUs()
    {
        Application.OpenURL(ConsoliAds.Instance.RateUsURL());
    }

    //===========================================================================================

    public void RemoveAds()
    {
        // Product index 0 is the remove-ads item bought here.
        PurchaseController.Instance.BuyProduct(0);
    }

    //===========================================================================================

}
