/*
 * Shows kills in a feed. Start subscribes OnKill to the game manager's kill callback, and each
 * kill adds an entry under this object.
 */
using UnityEngine;

public class Killfeed : MonoBehaviour {
    // Use this for initialization
    void Start() {
        GameManager.instance.onPlayerKilledCallback += OnKill;
    }

    [SerializeField]
    private GameObject killfeedItem;

    public void OnKill(string player, string source) {
        Debug.Log(source + " Kill " + player);
        GameObject go = Instantiate(killfeedItem, this.transform);
        KillfeedItem goScript = go.GetComponent<KillfeedItem>();
        // The entry is set up only if the prefab has a KillfeedItem component.
        if (goScript != null) {
            goScript.Setup(player, source);
        }

        // Each entry removes itself five seconds after it appears.
        Destroy(go, 5.0f);
    }
}
