using DatabaseControl;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : NetworkBehaviour {
    private NetworkManager networkManager;
    /// <summary>
    /// Static, so any script can check whether the menu is open without holding a reference.
    /// </summary>
    public static bool IsOn = false;

    // Use this for initialization
    void Start() {
        networkManager = NetworkManager.singleton;
    }

    private void UNetVersion() {
    }

    /// <summary>
    /// Writes nothing and reports no change, so this behaviour sends no state over the network.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
        bool wroteSyncVar = false;

        return wroteSyncVar;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState) {
    }
}
