/*
 * Shows the winner's text at the end of a match, through a static reference that each instance
 * sets when it wakes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOver : MonoBehaviour {

	//=========================================================================================

	public static GameOver singleton;

	public Text gameOverText;
	
	//=========================================================================================

	void Awake()
	{
		// The most recently woken instance becomes the one other code reaches.
		singleton = this;
	}
	
	//=========================================================================================

	public void GameoverWinner(List<PlayerScript> playersList)
	{
		// The first list entry is taken as the winner and its object name is shown; an empty list
		// throws, so the caller must order the list with the winner first.
		gameOverText.text = playersList[0].name + "\n Wins";		
	}	
	
	//=========================================================================================
}
