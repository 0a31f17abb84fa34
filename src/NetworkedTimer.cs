/*
 * Counts the match down from 300 seconds on the server only; timer is a SyncVar, so clients
 * receive its value. At 0 it sets gameMode.gameover, which stops further counting, and calls
 * RpcGameOver, which hands GameOver the players sorted by kills, most first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The match's seconds left, counted down on the server; at 0 the match is over.
/// </summary>
public class NetworkedTimer : NetworkBehaviour {

	//=========================================================================================

	public static NetworkedTimer singleton;

	[SyncVar]
	public float timer = 300;

	public GameMode gameMode;

	//=========================================================================================

	void Awake()
	{
		singleton = this;
	}

	//=========================================================================================

	void Update()
	{
		if (!isServer || gameMode.gameover)
			return;

		// Clamped at 0 so the synced value never goes negative.
		timer = Mathf.Max(0, timer - Time.deltaTime);

		if (timer <= 0)
		{
			gameMode.gameover = true;
			RpcGameOver();
		}
	}

	//=========================================================================================

	[ClientRpc]
	void RpcGameOver()
	{
		GameOver.singleton.GameoverWinner(GameManager.GetAllPlayers().OrderByDescending(p => p.kills).ToList());
	}

	//=========================================================================================
}
