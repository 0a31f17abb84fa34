// Stand-in for Unity's UNet networking (UnityEngine.Networking, .NetworkSystem, .Match) and its matchmaker
// service, which can't be had here. One process, plain: commands and RPCs run where they are called,
// SyncVar hooks are delivered once a frame, the host and the matchmaker live in this process, and
// addresses are names only: nothing connects anywhere. Not UNet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.NetworkSystem;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SyncVarAttribute : Attribute { public string hook; }
	public class CommandAttribute : Attribute { }
	public class ClientRpcAttribute : Attribute { }
	public class ClientAttribute : Attribute { }
	public class ClientCallbackAttribute : Attribute { }
	public class ServerCallbackAttribute : Attribute { }

	public class NetworkIdentity : MonoBehaviour
	{
		public uint netId;
		public bool isLocalPlayer;
		public NetworkConnection connectionToClient;
	}

	[RequireComponent(typeof(NetworkIdentity))]
	public class NetworkBehaviour : MonoBehaviour
	{
		static Dictionary<Type, FieldInfo[]> syncFields = new Dictionary<Type, FieldInfo[]>();
		static Dictionary<Tuple<NetworkBehaviour, FieldInfo>, object> synced = new Dictionary<Tuple<NetworkBehaviour, FieldInfo>, object>();

		NetworkIdentity identity { get { return GetComponent<NetworkIdentity>(); } }
		public uint netId { get { return identity.netId; } }
		public bool isServer { get { return NetworkServer.active && netId != 0; } }
		public bool isLocalPlayer { get { return identity.isLocalPlayer; } }

		public virtual void OnStartServer() { }

		// As UNet delivers them to a client: for each SyncVar that changed since the last frame, the old
		// value is put back and the hook is called with the new one.
		internal static void DeliverSyncVars()
		{
			foreach (NetworkBehaviour b in Engine.All().SelectMany(g => g.GetComponents<NetworkBehaviour>()).Where(b => b.netId != 0).ToArray())
				foreach (FieldInfo f in SyncFields(b.GetType()))
				{
					object now = f.GetValue(b);
					Tuple<NetworkBehaviour, FieldInfo> key = Tuple.Create(b, f);
					string hook = f.GetCustomAttribute<SyncVarAttribute>().hook;
					if (hook != null && synced.TryGetValue(key, out object old) && !Equals(old, now))
					{
						f.SetValue(b, old);
						Engine.Send(b, hook, now);
						now = f.GetValue(b);
					}
					synced[key] = now;
				}
		}

		static FieldInfo[] SyncFields(Type type)
		{
			if (!syncFields.TryGetValue(type, out FieldInfo[] fields))
				syncFields[type] = fields = Engine.Fields(type, typeof(NetworkBehaviour)).Where(f => f.IsDefined(typeof(SyncVarAttribute))).ToArray();
			return fields;
		}

		internal static void Reset() { synced.Clear(); }
	}

	public class NetworkStartPosition : MonoBehaviour { }

	public class PlayerController
	{
		public GameObject gameObject;
		public short playerControllerId;
	}

	public class NetworkConnection
	{
		public int connectionId;
		public string address;
		public bool isReady;
		public List<PlayerController> playerControllers = new List<PlayerController>();
	}

	public static class NetworkServer
	{
		public static bool active;
		public static List<NetworkConnection> connections = new List<NetworkConnection>();
		static uint lastNetId;

		// Gives a netId; on an active server, OnStartServer.
		public static void Spawn(GameObject obj)
		{
			// Unlike UNet, which refuses to spawn while the server is not active, this stub gives
			// the object a netId anyway and only skips OnStartServer; nothing is sent to clients.
			obj.GetComponent<NetworkIdentity>().netId = ++lastNetId;
			if (active)
				foreach (NetworkBehaviour b in obj.GetComponents<NetworkBehaviour>())
					b.OnStartServer();
		}

		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			NetworkIdentity identity = player.GetComponent<NetworkIdentity>();
			identity.connectionToClient = conn;
			identity.isLocalPlayer = NetworkManager.singleton.client != null && NetworkManager.singleton.client.connection == conn;
			conn.playerControllers.Add(new PlayerController { gameObject = player, playerControllerId = playerControllerId });
			Spawn(player);
			return true;
		}

		// The server starts: the scene's network objects are spawned.
		internal static void Listen()
		{
			active = true;
			foreach (NetworkIdentity identity in Engine.FindAll<NetworkIdentity>().Where(i => i.netId == 0).ToArray())
				Spawn(identity.gameObject);
		}

		internal static void Reset()
		{
			active = NetworkClient.active = false;
			connections.Clear();
			lastNetId = 0;
			NetworkBehaviour.Reset();
		}
	}

	public class NetworkClient
	{
		public static bool active;
		public NetworkConnection connection;

		/// <summary>Round-trip time in ms: the host is in this process.</summary>
		public int GetRTT() { return 0; }

		public bool ReconnectToNewHost(string serverIp, int serverPort)
		{
			// Only changes the address and logs here; UNet's version drops the old connection and
			// connects to the new host.
			connection.address = serverIp;
			Debug.Log("Reconnecting to " + serverIp + ":" + serverPort);
			return true;
		}
	}

	public static class ClientScene
	{
		public static bool Ready(NetworkConnection conn)
		{
			conn.isReady = true;
			return true;
		}

		// The host receives the request with its message and adds the player.
		public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId, MessageBase extraMessage)
		{
			NetworkWriter writer = new NetworkWriter();
			extraMessage.Serialize(writer);
			NetworkManager.singleton.OnServerAddPlayer(readyConn, playerControllerId, new NetworkReader(writer));
			return true;
		}
	}

	public class MessageBase
	{
		public virtual void Serialize(NetworkWriter writer) { }
		public virtual void Deserialize(NetworkReader reader) { }
	}

	public class NetworkWriter
	{
		internal MemoryStream stream = new MemoryStream();
		public void Write(string value) { new BinaryWriter(stream).Write(value ?? ""); }
	}

	public class NetworkReader
	{
		BinaryReader reader;
		public NetworkReader(NetworkWriter writer) { reader = new BinaryReader(new MemoryStream(writer.stream.ToArray())); }
		public string ReadString() { return reader.ReadString(); }
		public T ReadMessage<T>() where T : MessageBase, new()
		{
			T message = new T();
			message.Deserialize(this);
			return message;
		}
	}

	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;
		public GameObject playerPrefab;
		public bool autoCreatePlayer = true;
		public string onlineScene = "", offlineScene = "";
		public int networkPort = 7777;
		public string networkAddress = "localhost";
		public string matchHost = "matchmaker";
		public NetworkMatch matchMaker;
		public MatchInfo matchInfo;
		public NetworkClient client;
		int nextStart;

		void Awake()
		{
			singleton = this;
			DontDestroyOnLoad(gameObject);
		}

		public void StartMatchMaker() { matchMaker = gameObject.AddComponent<NetworkMatch>(); }

		public void StopMatchMaker()
		{
			Destroy(matchMaker);
			matchMaker = null;
		}

		public bool StartServer(MatchInfo info)
		{
			matchInfo = info;
			NetworkServer.Listen();
			return true;
		}

		// Server and local client in this process.
		public NetworkClient StartHost(MatchInfo info)
		{
			StartServer(info);
			NetworkConnection conn = new NetworkConnection { address = "localhost" };
			NetworkServer.connections.Add(conn);
			client = new NetworkClient { connection = conn };
			NetworkClient.active = true;
			OnStartClient(client);
			OnServerConnect(conn);
			OnClientConnect(conn);
			return client;
		}

		// Connects to the match's host, another device, which spawns this client's player.
		public NetworkClient StartClient(MatchInfo info)
		{
			matchInfo = info;
			client = new NetworkClient { connection = new NetworkConnection { address = info.address } };
			NetworkClient.active = true;
			OnStartClient(client);
			// OnClientConnect runs at once here, whereas UNet calls it on a later frame, once the
			// connection is made.
			OnClientConnect(client.connection);
			return client;
		}

		public virtual void OnStartClient(NetworkClient client) { }
		public virtual void OnServerConnect(NetworkConnection conn) { }
		/// <summary>
		/// These base handlers do nothing in this stub. In UNet, the default OnClientConnect
		/// readies the client and, with autoCreatePlayer, asks for a player, and the default
		/// OnClientDisconnect stops the client.
		/// </summary>
		public virtual void OnClientConnect(NetworkConnection conn) { }
		public virtual void OnClientDisconnect(NetworkConnection conn) { }

		// The player prefab at the next start position, made the connection's player.
		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId, NetworkReader extraMessageReader)
		{
			NetworkStartPosition[] starts = Engine.FindAll<NetworkStartPosition>().ToArray();
			// Always takes the start positions in turn here, whereas UNet's default spawn method
			// picks one at random.
			Transform start = starts[nextStart++ % starts.Length].transform;
			GameObject player = Instantiate(playerPrefab, start.position, start.rotation);
			NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
		}
	}

	public class NetworkMigrationManager : MonoBehaviour
	{
		public enum SceneChangeOption { StayInOnlineScene, SwitchToOfflineScene }

		public NetworkClient client;
		public MatchInfo matchInfo;
		public PeerInfoMessage[] peerInfo = new PeerInfoMessage[0];
		public int oldServerConnectionId = -1;
		public bool waitingReconnectToNewHost;
		public string newHostAddress;

		// A client of another device's match gets that match's players as peers: the host first, this
		// device last.
		public void Initialize(NetworkClient newClient, MatchInfo newMatchInfo)
		{
			client = newClient;
			matchInfo = newMatchInfo;
			MatchInfoSnapshot match = NetworkMatch.matches.Find(m => m.networkId == newMatchInfo.networkId);
			if (NetworkServer.active || match == null)
				return;
			PeerInfoMessage[] peers = new PeerInfoMessage[match.currentSize];
			for (int i = 0; i < peers.Length; i++)
				peers[i] = new PeerInfoMessage { connectionId = i, port = newMatchInfo.port, isHost = i == 0, isYou = i == peers.Length - 1,
					address = i == 0 ? match.hostAddress : i == peers.Length - 1 ? "localhost" : match.name + "-peer" + i };
			OnPeersUpdated(new PeerListMessage { peers = peers, oldServerConnectionId = -1 });
		}

		// The server's connections, handed to its local client.
		public void SendPeerInfo()
		{
			PeerInfoMessage[] peers = NetworkServer.connections.Select(c => new PeerInfoMessage { connectionId = c.connectionId, address = c.address,
				port = NetworkManager.singleton.networkPort, isHost = c == client.connection, isYou = c == client.connection }).ToArray();
			OnPeersUpdated(new PeerListMessage { peers = peers, oldServerConnectionId = -1 });
		}

		public bool LostHostOnClient(NetworkConnection conn)
		{
			foreach (PeerInfoMessage peer in peerInfo.Where(p => p.isHost))
				oldServerConnectionId = peer.connectionId;
			OnClientDisconnectedFromHost(conn, out SceneChangeOption sceneChange);
			return true;
		}

		protected virtual void OnClientDisconnectedFromHost(NetworkConnection conn, out SceneChangeOption sceneChange)
		{
			sceneChange = SceneChangeOption.StayInOnlineScene;
		}

		// The peer with the lowest connectionId that is not the old host.
		public virtual bool FindNewHost(out PeerInfoMessage newHostInfo, out bool youAreNewHost)
		{
			newHostInfo = peerInfo.Where(p => p.connectionId != oldServerConnectionId).OrderBy(p => p.connectionId).FirstOrDefault();
			youAreNewHost = newHostInfo != null && newHostInfo.isYou;
			return newHostInfo != null;
		}

		// This client becomes the server, keeping its player.
		public bool BecomeNewHost(int port)
		{
			NetworkManager.singleton.networkPort = port;
			// Here the server is only marked active, with the client's connection as its one
			// connection; UNet's version also starts listening on the port.
			NetworkServer.active = true;
			NetworkServer.connections.Clear();
			NetworkServer.connections.Add(client.connection);
			return true;
		}

		public void Reset(int reconnectId)
		{
			peerInfo = peerInfo.Where(p => p.connectionId != reconnectId).ToArray();
		}

		public void ReconnectPlayerForConnection(NetworkConnection newConnection, GameObject oldPlayer, int oldConnectionId, short playerControllerId)
		{
			NetworkServer.AddPlayerForConnection(newConnection, oldPlayer, playerControllerId);
		}

		public void ReconnectObjectForConnection(NetworkConnection newConnection, GameObject oldObject, int oldConnectionId)
		{
			oldObject.GetComponent<NetworkIdentity>().connectionToClient = newConnection;
		}

		protected virtual void OnPeersUpdated(PeerListMessage peers) { peerInfo = peers.peers; }
		protected virtual void OnServerHostShutdown() { }
		protected virtual void OnServerReconnectPlayer(NetworkConnection newConnection, GameObject oldPlayer, int oldConnectionId, short playerControllerId) { }
		protected virtual void OnServerReconnectPlayer(NetworkConnection newConnection, GameObject oldPlayer, int oldConnectionId, short playerControllerId, NetworkReader extraMessageReader) { }
		protected virtual void OnServerReconnectObject(NetworkConnection newConnection, GameObject oldObject, int oldConnectionId) { }
		protected virtual void OnAuthorityUpdated(GameObject go, int connectionId, bool authorityState) { }
	}
}

namespace UnityEngine.Networking.NetworkSystem
{
	public class StringMessage : MessageBase
	{
		public string value;
		public StringMessage() { }
		public StringMessage(string v) { value = v; }
		public override void Serialize(NetworkWriter writer) { writer.Write(value); }
		public override void Deserialize(NetworkReader reader) { value = reader.ReadString(); }
	}

	public class PeerInfoPlayer { }

	public class PeerInfoMessage : MessageBase
	{
		public int connectionId;
		public string address;
		public int port;
		public bool isHost;
		public bool isYou;
	}

	public class PeerListMessage : MessageBase
	{
		public PeerInfoMessage[] peers;
		public int oldServerConnectionId;
	}
}

namespace UnityEngine.Networking.Match
{
	public enum NetworkID : ulong { Invalid = ulong.MaxValue }

	public class MatchInfoSnapshot
	{
		public NetworkID networkId;
		public string name;
		public int maxSize;
		public int currentSize;
		/// <summary>Stand-in only: the address of the device that hosts it.</summary>
		public string hostAddress;
	}

	public class MatchInfo
	{
		public NetworkID networkId;
		public string address;
		public int port = 7777;
		public MatchInfo(MatchInfoSnapshot match) { networkId = match.networkId; address = match.hostAddress; }
	}

	/// <summary>Unity's matchmaker service: one in-process list of matches; answers come on a later frame.</summary>
	public class NetworkMatch : MonoBehaviour
	{
		public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

		/// <summary>Stand-in only: the service's matches.</summary>
		public static List<MatchInfoSnapshot> matches = new List<MatchInfoSnapshot>();

		/// <summary>Stand-in only: a match hosted by a device, with players already in it.</summary>
		public static MatchInfoSnapshot AddMatch(string name, int size, int players, string hostAddress)
		{
			MatchInfoSnapshot match = new MatchInfoSnapshot { networkId = (NetworkID)(matches.Count + 1), name = name, maxSize = size, currentSize = players, hostAddress = hostAddress };
			matches.Add(match);
			return match;
		}

		public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
			string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
		{
			// matchAdvertise and matchPassword are ignored here: every match is listed and
			// JoinMatch admits any password, whereas Unity's matchmaker hides unlisted matches and
			// checks the password.
			MatchInfoSnapshot match = AddMatch(matchName, (int)matchSize, 1, "localhost");
			Answer(() => callback(true, "", new MatchInfo(match)));
		}

		public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
			int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
		{
			Answer(() => callback(true, "", matches.Where(m => m.name.Contains(matchNameFilter)).Skip(startPageNumber * resultPageSize).Take(resultPageSize).ToList()));
		}

		public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
			int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
		{
			Answer(() =>
			{
				MatchInfoSnapshot match = matches.Find(m => m.networkId == netId);
				if (match == null || match.currentSize >= match.maxSize)
				{
					callback(false, "Match not found or full", null);
					return;
				}
				match.currentSize++;
				callback(true, "", new MatchInfo(match));
			});
		}

		void Answer(Action answer) { StartCoroutine(Later(answer)); }

		IEnumerator Later(Action answer)
		{
			yield return null;
			answer();
		}
	}
}
