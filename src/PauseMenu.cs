/*
 * A networked pause menu whose static IsOn flag is shared by all instances.
 */
using DatabaseControl;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : NetworkBehaviour {
    private NetworkManager networkManager;
    public static bool IsOn = false;

    // Use this for initialization
    void Start() {
        // Start caches the network manager.
        networkManager = NetworkManager.singleton;
    }
}
