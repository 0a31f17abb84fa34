/*
 * Holds the HUD's widgets, reachable through the static canvas set in Awake, and methods that
 * write to them or show them. Timed feedback runs as coroutines: ShowFor shows a damage indicator
 * for damageTime seconds, and WriteFor clears a text after a delay unless something newer has
 * replaced it. The score board is rebuilt from GameManager's players each time it is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game HUD of the local player.
/// </summary>
public class PlayerCanvas : MonoBehaviour {

	//=========================================================================================

	public static PlayerCanvas canvas;

	public Text healthText;
	public Text bulletText;
	public Image gunImage;
	public Text timeText;
	public GameObject crossHair;
	public GameObject sniperScope;
	public GameObject pickupButton;
	public GameObject pausePanel;
	public GameObject scoreBoard;
	public Text scoreText;
	public GameObject[] damageIndicators;
	public float damageTime = 0.5f;
	public Text hitText;
	public Text logText;

	//=========================================================================================

	void Awake()
	{
		canvas = this;
	}

	//=========================================================================================

	public void SetHealth(float health)
	{
		healthText.text = health.ToString();
	}

	public void WriteBulletCount(int magazine, int reserve)
	{
		bulletText.text = magazine + " / " + reserve;
	}

	public void WriteGunImage(Sprite gunIcon)
	{
		gunImage.sprite = gunIcon;
	}

	public void WriteTime(float seconds)
	{
		int s = (int)seconds;
		// Whole seconds as minutes and two-digit seconds: 125.7 becomes 125, shown as "2:05".
		timeText.text = s / 60 + ":" + (s % 60).ToString("00");
	}

	//=========================================================================================

	public void SetCrosHair(bool show)
	{
		crossHair.SetActive(show);
	}

	public void SetSniperScope(bool show)
	{
		sniperScope.SetActive(show);
	}

	public void SetPickupButton(bool show)
	{
		pickupButton.SetActive(show);
	}

	public void ShowPause(bool show)
	{
		pausePanel.SetActive(show);
	}

	public void ShowScoreBoard(bool show)
	{
		scoreBoard.SetActive(show);
		// Hiding the board leaves its old text, which is rebuilt on the next show.
		if (!show)
			return;

		scoreText.text = "Name  Kills  Deaths";
		foreach (PlayerScript player in GameManager.GetAllPlayers())
			scoreText.text += "\n" + player.playerName + "  " + player.kills + "  " + player.deaths;
	}

	//=========================================================================================

	public void PlayDamage(int index)
	{
		// index picks an entry of damageIndicators; an index outside the array throws
		// IndexOutOfRangeException.
		StartCoroutine(ShowFor(damageIndicators[index], damageTime));
	}

	public void WriteHit(string text, float seconds)
	{
		StartCoroutine(WriteFor(hitText, text, seconds));
	}

	public void WriteLog(string text, float seconds)
	{
		StartCoroutine(WriteFor(logText, text, seconds));
	}

	IEnumerator ShowFor(GameObject indicator, float seconds)
	{
		indicator.SetActive(true);
		yield return new WaitForSeconds(seconds);
		indicator.SetActive(false);
	}

	// A newer text written meanwhile is left for its own clear.
	IEnumerator WriteFor(Text target, string text, float seconds)
	{
		target.text = text;
		yield return new WaitForSeconds(seconds);
		// WriteHit("Hit", 1) followed half a second later by WriteHit("Kill", 1): the first
		// routine finds "Kill" and leaves it, and the second clears it.
		if (target.text == text)
			target.text = "";
	}

	//=========================================================================================
}
