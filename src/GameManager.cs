/*
 * Keeps one scene-wide instance, set in Awake, and through static methods a table of PlayerScripts
 * keyed by "Player " plus the netId. RegisterPlayer adds an entry and renames the player's object
 * to that key, so Get_Player can find it later by the object's name. PlayerScript reads
 * matchSettings and raises onPlayerKilledCallback through instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the match settings, the kill callback and the players of the game by id.
/// </summary>
public class GameManager : MonoBehaviour {

	//=========================================================================================

	public static GameManager instance;

	public MatchSettings matchSettings;

	public delegate void OnPlayerKilledCallback(string player, string source);

	public OnPlayerKilledCallback onPlayerKilledCallback;

	private const string PLAYER_ID_PREFIX = "Player ";

	private Dictionary<string, PlayerScript> players = new Dictionary<string, PlayerScript>();

	//=========================================================================================

	void Awake()
	{
		instance = this;
	}

	//=========================================================================================

	public static void RegisterPlayer(string netID, PlayerScript player)
	{
		string playerID = PLAYER_ID_PREFIX + netID;
		// Dictionary.Add throws ArgumentException when this netId is already registered.
		instance.players.Add(playerID, player);
		player.transform.name = playerID;
	}

	public static PlayerScript Get_Player(string playerID)
	{
		// An unknown id throws KeyNotFoundException.
		return instance.players[playerID];
	}

	public static PlayerScript[] GetAllPlayers()
	{
		return instance.players.Values.ToArray();
	}

	//=========================================================================================
}
