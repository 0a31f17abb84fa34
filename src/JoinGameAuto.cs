/*
 * Runs the main-menu flow from automatic login to an online match. CheckLogin replays saved
 * credentials through the LoginData coroutine and updates the login menu with the outcome.
 * ListMatch starts the matchmaker and requests open matches. OnMatchList joins the first match
 * with a free slot, or creates one when none are listed. OnMatchJoined starts a client and
 * OnMatchCreate starts a host. The cached network manager is used by every match step, and the
 * shared LoginMenu instance shows loading and error states.
 */
using System.Collections;
using System.Collections.Generic;
using DatabaseControl;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

public partial class JoinGameAuto : MonoBehaviour {
    private NetworkManager _networkManager;

    // Use this for initialization
    void Start(){
        _networkManager = NetworkManager.singleton;
    }

    public void StartMatch() {
        _networkManager.StartMatchMaker();
    }

    public void StopMatch() {
        _networkManager.StopMatchMaker();
    }

    public void PlayAsGuest() {
        MyNetworkManager.Instance.playAsGuest = true;
    }

    public void CheckLogin() {
        // Only a stored value of 1 triggers a login, and a missing key reads as 0, so nothing
        // happens.
        if (PlayerPrefs.GetInt("LoggedIn") == 1) {
            LoginMenu.Instance.loginParent.SetActive(false);
            LoginMenu.Instance.loadingParent.SetActive(true);
            StartCoroutine(LoginData());
        }
    }

    IEnumerator LoginData() {
        string userName = PlayerPrefs.GetString("userName");
        string password = PlayerPrefs.GetString("password");
        IEnumerator e = DCF.Login(userName, password);
        // Steps the nested login enumerator by hand and yields each step, so this coroutine waits
        // for the request to finish.
        while (e.MoveNext()) { yield return e.Current; }
        // After the loop, Current holds the last yielded value, and the cast gives null if that
        // value is not a string.
        string response = e.Current as string;

        if (response == "Success") {
            UserAccountManager.instance.LogIn(userName, password);
            LoginMenu.Instance.ResetAllUIElements();
            LoginMenu.Instance.loadingParent.gameObject.SetActive(false);
        }
        else {
            LoginMenu.Instance.HideLoading();
            LoginMenu.Instance.loginParent.SetActive(true);
            // Any reply other than "Success" is shown as-is in the error text.
            LoginMenu.Instance.Login_ErrorText.text = response;
        }
    }

    public void Play() {
        SceneManager.LoadScene(1);
    }

    public void ListMatch() {
        // When offline, the method reports the failure before any matchmaker work is done.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            LoginMenu.Instance.Login_ErrorText.text = "Failed To Find Match";
            return;
        }

        _networkManager = NetworkManager.singleton;
        // The matchmaker must exist before ListMatches is called on it.
        StartMatch();
        // Asks for page 0 with up to 10 results and no name filter, excluding private matches.
        _networkManager.matchMaker.ListMatches(0, 10, string.Empty, true, 0, 0, OnMatchList);
        LoginMenu.Instance.ShowLoading();
        // Hides the loading panel after ten seconds, whatever the search outcome.
        StartCoroutine(DisableMatchSearch(10.0f));
    }

    private IEnumerator DisableMatchSearch(float time) {
        yield return new WaitForSeconds(time);
        LoginMenu.Instance.HideLoading();
    }

    public void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList) {
        if (success) {
            if (matchList.Count > 0) {
                Debug.Log("Match List Found");
                int index = 0;
                bool foundFreeMatch = false;

                // Picks the first match that is not full. For example, sizes 6/6 and 3/6 give
                // index 1.
                for (int i = 0; i < matchList.Count; i++){
                    if(matchList[i].currentSize < matchList[i].maxSize){
                        index = i;
                        foundFreeMatch = true;
                        break;
                    }
                }
                if(foundFreeMatch)
                JoinMatch(matchList[index]);
            }
            else{
                // An empty list makes this player host a new match instead.
                CreateMatch();
            }
        }
        else {
            LoginMenu.Instance.HideLoading();
            LoginMenu.Instance.Login_ErrorText.text = "Failed To Find Match";
        }
    }

    public void JoinMatch(MatchInfoSnapshot firstMatch) {
        _networkManager.matchMaker.JoinMatch(firstMatch.networkId, string.Empty, string.Empty, string.Empty, 0, 0, OnMatchJoined);
    }

    public void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo) {
        if (!success) {
            LoginMenu.Instance.HideLoading();
            LoginMenu.Instance.Login_ErrorText.text = "Failed To Find Match";
            Debug.Log("Failed To Join Match");
            return;
        }
        Debug.Log("Joined Match" + matchInfo.networkId);
        // On success, this player connects as a client through the joined match's info.
        _networkManager.StartClient(matchInfo);
    }

    public void CreateMatch() {
        // The new match is named "Match", holds six players, is advertised and has no password.
        _networkManager.matchMaker.CreateMatch("Match", 6, true, string.Empty, string.Empty, string.Empty, 0, 0, OnMatchCreate);
    }

    public void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo) {
        if (success) {
            _networkManager.StartHost(matchInfo);
        }
    }
}
