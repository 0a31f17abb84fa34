/*
 * Serializable match settings, with a respawn time that defaults to three seconds.
 */
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class MatchSettings {
    public float respawnTime = 3.0f;
}
