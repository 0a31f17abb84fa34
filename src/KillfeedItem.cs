/*
 * Writes one kill into its Text as "source killed player"; text must be assigned before Setup is
 * called, as Program does when building the prefab.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the kill feed.
/// </summary>
public class KillfeedItem : MonoBehaviour {

	//=========================================================================================

	public Text text;

	//=========================================================================================

	public void Setup(string player, string source)
	{
		text.text = source + " killed " + player;
	}

	//=========================================================================================
}
