/*
 * Extends the network manager to feed host migration and to name each spawned player after the
 * client's username. A server connect sends peer info, client start initializes the migration
 * manager with the client and match info, and a client disconnect reports the lost host before the
 * base handling. On connect, when there is no separate online scene, the client readies itself and
 * requests a player with its username attached. The server reads that name back when it adds the
 * player. Instance finds the manager in the scene on first use and caches it.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class MyNetworkManager : NetworkManager {

	//======================================================================================

	static MyNetworkManager _instance;
	public bool playAsGuest;
	public string playerName;

	//======================================================================================

	public static MyNetworkManager Instance
	{
		get
		{
			// Looked up once and cached; if no manager exists it logs an error and returns null,
			// so callers must handle null.
			if (_instance == null) {
				_instance =  FindObjectOfType<MyNetworkManager> ();
			}

			if (_instance == null) {
                Debug.LogError("No Manager In The Scene");
            }
			return _instance;
		}
	}

	//======================================================================================

	public override void OnServerConnect(NetworkConnection conn)
	{
		HostMigration.Instance.SendPeerInfo();
		base.OnServerConnect(conn);
	}

	//======================================================================================

	public override void OnStartClient(NetworkClient client)
	{
		
		HostMigration.Instance.Initialize(client, matchInfo);

		base.OnStartClient(client);
	}
	
	//======================================================================================

	public override void OnClientDisconnect(NetworkConnection conn) 
	{
		HostMigration.Instance.LostHostOnClient(conn);
		base.OnClientDisconnect(conn);
	}
	
	//======================================================================================

	public override void OnClientConnect(NetworkConnection conn)
	{
		
		// Only the no-scene-change case is handled here; with a distinct online scene none of this
		// runs.
		if (String.IsNullOrEmpty(onlineScene) || onlineScene == offlineScene) 
		{
			ClientScene.Ready(conn);

			// The username travels as extra message data, and OnServerAddPlayer reads it back on
			// the server.
			UnityEngine.Networking.NetworkSystem.StringMessage characterMessage = new UnityEngine.Networking.NetworkSystem.StringMessage (UserAccountManager.PlayerUsername);

			if (autoCreatePlayer) {
				ClientScene.AddPlayer(conn,0, characterMessage);
			
			}
		}
	}

	//======================================================================================

	public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId, NetworkReader extraMessageReader)
	{
		// The player is named by the username message that OnClientConnect sends.
		string name = extraMessageReader.ReadMessage<UnityEngine.Networking.NetworkSystem.StringMessage>().value;
		base.OnServerAddPlayer(conn, playerControllerId, extraMessageReader);
		// The player that base just added is taken to be the last controller; with one controller,
		// Count - 1 is index 0. The name is set after base, so the spawned object already exists.
		conn.playerControllers[conn.playerControllers.Count - 1].gameObject.GetComponent<PlayerScript>().playerName = name;
	}

	//======================================================================================

}
