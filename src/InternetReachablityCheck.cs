/*
 * Polls the device's reachability every two seconds, with the first poll two seconds after start,
 * and shows a warning panel when there is no connection. Polling only shows the panel; only
 * HidePanelCheck hides it, and that method runs the check again at once, so the panel stays up
 * while the device is still offline.
 */
using UnityEngine;

public class InternetReachablityCheck : MonoBehaviour {

    //======================================================================================================
    public GameObject internetCheckPanel;

    //======================================================================================================

    private void Start()
    {
        InvokeRepeating("InternetCheck", 2.0f, 2.0f);
    }

    //======================================================================================================

    void InternetCheck()
    {
        // Only the fully unreachable state counts as offline; carrier data and local network both
        // leave the panel as it is.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            internetCheckPanel.SetActive(true);
        }
    }

    //======================================================================================================

    public void HidePanelCheck()
    {
        if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork
            || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            internetCheckPanel.SetActive(false);
        }

        // Because the check runs again after hiding, a press while offline leaves the panel shown.
        InternetCheck();

    }

    //======================================================================================================

}
