/*
 * Holds a player's networked name, kills and deaths, and drives its Health, WeaponHandler,
 * PlayerFire and ThirdPersonViewer each frame. Start caches those parts, registers with
 * GameManager by netId and initialises the last three; Unity runs Start before the first Update,
 * so that happens before any Tick. Update ticks them in a fixed order while the player is alive.
 * RpcDie disables Health, calls DieAndRevive(true), reports the kill and starts Respawn, which
 * after matchSettings.respawnTime re-enables Health, resets the weapons and revives.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The player's name and score; ticks its parts each frame, dies and respawns.
/// </summary>
public class PlayerScript : NetworkBehaviour {

	//=========================================================================================

	[SyncVar]
	public string playerName;

	[SyncVar]
	public int kills;

	[SyncVar]
	public int deaths;

	public GameObject fpsRig;
	public Text nameTag;
	public Text latencyText;

	Health health;
	WeaponHandler weaponHandler;
	PlayerFire playerFire;
	ThirdPersonViewer tpsViewer;

	//=========================================================================================

	void Start()
	{
		health = GetComponent<Health>();
		weaponHandler = GetComponent<WeaponHandler>();
		playerFire = GetComponent<PlayerFire>();
		tpsViewer = GetComponent<ThirdPersonViewer>();

		// From here the object is named "Player " plus its netId, e.g. "Player 3".
		GameManager.RegisterPlayer(netId.ToString(), this);

		tpsViewer.Init();
		weaponHandler.Init();
		playerFire.Init();

		// Only the local camera stays, so Camera.main is the local one and only local weapons tick.
		if (!isLocalPlayer)
			fpsRig.SetActive(false);
	}

	//=========================================================================================

	void Update()
	{
		if (health.isDead)
			return;

		weaponHandler.Tick();
		playerFire.Tick();
		tpsViewer.Tick();
	}

	//=========================================================================================

	[ClientRpc]
	public void RpcDie()
	{
		health.enabled = false;
		tpsViewer.DieAndRevive(true);

		if (GameManager.instance.onPlayerKilledCallback != null)
			GameManager.instance.onPlayerKilledCallback(playerName, health.Attacker.GetComponent<PlayerScript>().playerName);

		StartCoroutine(Respawn());
	}

	IEnumerator Respawn()
	{
		yield return new WaitForSeconds(GameManager.instance.matchSettings.respawnTime);

		// Enabling Health again resets it to full.
		health.enabled = true;
		weaponHandler.ResetWeapon();
		tpsViewer.DieAndRevive(false);
	}

	//=========================================================================================

	public void BillBoardPlayerName(Vector3 camPos)
	{
		nameTag.text = playerName;
		nameTag.transform.LookAt(camPos);
	}

	public void ShowLatency()
	{
		// Needs NetworkManager.singleton.client to be set, which StartHost and StartClient do.
		latencyText.text = NetworkManager.singleton.client.GetRTT() + " ms";
	}

	//=========================================================================================
}
