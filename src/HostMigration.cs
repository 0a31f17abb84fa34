/*
 * Extends the built-in migration manager so that a client which loses its server either takes over
 * as host or follows a new one. On disconnect it reinitializes with the current client and match
 * info and asks FindNewHost for a peer. It then either starts a server on this machine or points
 * the network manager and its client at the chosen peer's address. Reconnecting players and
 * objects are re-bound to their new connections after the base handling, and the remaining
 * overrides only pass through to the base class. The static Instance is how the network manager
 * reaches it.
 */
using UnityEngine; 
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine.Networking.NetworkSystem;

public class HostMigration : NetworkMigrationManager {

	public List<PeerInfoMessage> peers;
	public List<PeerInfoPlayer> pendingPlayers;

	public static HostMigration Instance;

	void Awake()
	{
		Instance = this;
	}

	protected override void OnClientDisconnectedFromHost(NetworkConnection conn, out SceneChangeOption sceneChange)
	{

		// Reinitializing before the base handler runs means the base works with the current client
		// and match info.
		Initialize(client, matchInfo);
		base.OnClientDisconnectedFromHost(conn, out sceneChange);

		PeerInfoMessage ourNewHost = new PeerInfoMessage();
		bool youAreNewHost = false;

		// Fills both out values, so the PeerInfoMessage created above is replaced.
		FindNewHost(out ourNewHost, out youAreNewHost);
		if(youAreNewHost)
		{
			Debug.Log(ourNewHost.connectionId +" Is now New Host");
			// Becomes host on the port the network manager already uses, then starts a server with
			// the same match info.
			BecomeNewHost(NetworkManager.singleton.networkPort);
			NetworkManager.singleton.StartServer(matchInfo);
			Debug.Log(NetworkManager.singleton.matchHost);
		}

		else
		{
			// Otherwise the client resets migration state for the old server connection, flags
			// that it is waiting, and copies the new address into the network manager so later
			// connects go to the new host.
			Reset(oldServerConnectionId);
			waitingReconnectToNewHost = true;

			newHostAddress = ourNewHost.address;
			NetworkManager.singleton.networkAddress = newHostAddress;
			NetworkManager.singleton.client.ReconnectToNewHost(newHostAddress, NetworkManager.singleton.networkPort);
		}
	}

	protected override void OnServerHostShutdown()
	{
		base.OnServerHostShutdown();
	}

	protected override void OnServerReconnectPlayer(NetworkConnection newConnection, GameObject oldPlayer, int oldConnectionId, short playerControllerId)
	{
		base.OnServerReconnectPlayer(newConnection, oldPlayer, oldConnectionId, playerControllerId);
	}

	protected override void OnServerReconnectPlayer(NetworkConnection newConnection, GameObject oldPlayer, int oldConnectionId, short playerControllerId, NetworkReader extraMessageReader)
	{
		base.OnServerReconnectPlayer(newConnection, oldPlayer, oldConnectionId, playerControllerId, extraMessageReader);
		// After the base handling, the old player object is bound to the new connection.
		ReconnectPlayerForConnection(newConnection, oldPlayer, oldConnectionId, playerControllerId);
	}

	protected override void OnServerReconnectObject(NetworkConnection newConnection, GameObject oldObject, int oldConnectionId)
	{
	
		base.OnServerReconnectObject(newConnection, oldObject, oldConnectionId);
		ReconnectObjectForConnection(newConnection, oldObject, oldConnectionId);
	
	}

	protected override void OnPeersUpdated(PeerListMessage peers)
	{
		base.OnPeersUpdated(peers);
	}


	public override bool FindNewHost(out PeerInfoMessage newHostInfo, out bool youAreNewHost)
	{
		return base.FindNewHost(out newHostInfo, out youAreNewHost);
	}


	protected override void OnAuthorityUpdated(GameObject go, int connectionId, bool authorityState)
	{
		base.OnAuthorityUpdated(go, connectionId, authorityState);
	}


}
