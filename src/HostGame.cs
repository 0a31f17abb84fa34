/*
 * Creates a matchmaker room from UI input and hosts it. Start caches the network manager and
 * starts matchmaking. SetRoomName stores the typed name. CreateRoom swaps the module panel for the
 * loading panel and requests the match. OnMatchCreate restores the panels and starts hosting if
 * the request succeeded.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.UI;

public class HostGame : MonoBehaviour {
    // Use this for initialization
    void Start() {
        networkManager = NetworkManager.singleton;
        // Starting only when no matchmaker exists keeps a running one in use.
        if (networkManager.matchMaker == null) {
            networkManager.StartMatchMaker();
        }
        if (MyNetworkManager.Instance.playAsGuest) {
        }
    }

    [SerializeField]
    private string roomName;

    private NetworkManager networkManager;

    [SerializeField]
    private uint roomSize = 6;

    public void SetRoomName(string _name) {
        Debug.Log(_name);
        roomName = _name;
    }

    public void CreateRoom() {
        ShowLoading();
        // The room is advertised, has an empty password and client addresses, and uses zero score
        // and domain.
        networkManager.matchMaker.CreateMatch(roomName, roomSize, true, string.Empty, string.Empty, string.Empty, 0, 0, OnMatchCreate);
    }

    private void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo) {
        // Panels are restored whether or not creation succeeded.
        HideLoading();
        if (success) {
            networkManager.StartHost(matchInfo);
        }
    }

    private void ShowLoading() {
        loading.SetActive(true);
        modules.SetActive(false);
    }

    private void HideLoading() {
        loading.SetActive(false);
        modules.SetActive(true);
    }

    public GameObject modules;
    public GameObject loading;
}
