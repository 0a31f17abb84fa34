/*
 * Holds one networked flag that marks whether the match has ended.
 */
using UnityEngine;
using UnityEngine.Networking;


public class GameMode : NetworkBehaviour {

	[SyncVar]
	public bool gameover = false;
}
