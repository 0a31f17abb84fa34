/*
 * Checks the in-match HUD on a host with a joined rival: the countdown text, the single match end
 * and its winner text, the held scoreboard, the pause panel, and the rival's name tag and latency
 * readout.
 */
using UnityEngine;
using Xunit;

public class HudTests : Play
{
	public HudTests()
	{
		UserAccountManager.PlayerUsername = "alice";
		Host(true);
	}

	[Fact]
	public void TimerCountsDownOnTheServerAsMinutesAndSeconds()
	{
		NetworkedTimer.singleton.timer = 75;
		Do("");
		// One frame has passed, so 75 seconds drops just under 75 and shows as 1:14, with the
		// seconds truncated.
		Assert.Equal("1:14", PlayerCanvas.canvas.timeText.text);
		Do("wait 1");
		Assert.Equal("1:13", PlayerCanvas.canvas.timeText.text);
	}

	[Fact]
	public void AtZeroTheMatchIsOverOnceAndMostKillsWins()
	{
		Player(false).kills = 2;
		NetworkedTimer.singleton.timer = 0.05f;
		Do("wait 0.1");
		Assert.True(Find<GameMode>().gameover);
		// The timer stops at zero instead of going negative.
		Assert.Equal(0, NetworkedTimer.singleton.timer);
		Assert.Equal(Player(false).name + "\n Wins", GameOver.singleton.gameOverText.text);
		// Blanking the text and waiting again checks that the game-over handling does not run a
		// second time.
		GameOver.singleton.gameOverText.text = "";
		Do("wait 0.1");
		Assert.Equal("", GameOver.singleton.gameOverText.text);
	}

	[Fact]
	public void ScoreboardShowsEachPlayerWhileHeld()
	{
		Player().kills = 3;
		Player(false).deaths = 3;
		Do("hold Tab");
		Assert.True(PlayerCanvas.canvas.scoreBoard.activeSelf);
		// Rows read name, kills and deaths, separated by two spaces.
		Assert.Contains("alice  3  0", PlayerCanvas.canvas.scoreText.text);
		Assert.Contains("Rival  0  3", PlayerCanvas.canvas.scoreText.text);
		Do("release Tab");
		Assert.False(PlayerCanvas.canvas.scoreBoard.activeSelf);
		// The Score input opens the board just as Tab does.
		Do("hold Score");
		Assert.True(PlayerCanvas.canvas.scoreBoard.activeSelf);
	}

	[Fact]
	public void PauseTogglesThePausePanel()
	{
		Do("press Pause");
		Assert.True(PlayerCanvas.canvas.pausePanel.activeSelf);
		Do("press Pause");
		Assert.False(PlayerCanvas.canvas.pausePanel.activeSelf);
	}

	[Fact]
	public void RivalsNameTagFacesTheLocalCameraAndLatencyShows()
	{
		Transform tag = Player(false).nameTag.transform;
		Assert.Equal("Rival", Player(false).nameTag.text);
		Vector3 toCamera = (Camera.main.transform.position - tag.position).normalized;
		// A dot product near 1 means the tag's forward axis points at the camera.
		Assert.InRange(Vector3.Dot(tag.forward, toCamera), 0.999f, 1.001f);
		Assert.Equal("0 ms", Player().latencyText.text);
	}
}
