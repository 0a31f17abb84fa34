/*
 * Drives matchmaking from the lobby. It covers finding a match when none, only full, or open
 * matches are listed; failing when offline or when a join fails; hosting a named room; and
 * starting and stopping the matchmaker. The constructor signs in and clicks Play, so each test
 * begins in the lobby. The "match" commands list a match by name, maximum size and current size,
 * and NetworkMatch.matches holds each listed match.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using Xunit;

public class MatchTests : Play
{
	public MatchTests()
	{
		UserAccountManager.PlayerUsername = "alice";
		Do("click JoinGameAuto.Play");
	}

	[Fact]
	public void FindMatchWithNoneListedCreatesAndHostsOne()
	{
		Do("click JoinGameAuto.ListMatch", "wait 0.1");
		PlayerScript player = Player();
		Assert.True(NetworkServer.active);
		Assert.Single(NetworkMatch.matches);
		Assert.Equal("alice", player.playerName);
		// The player object is named from its netId and registered under that name in GameManager.
		Assert.Equal("Player " + player.netId, player.name);
		Assert.Same(player, GameManager.Get_Player(player.name));
		Assert.Equal(Vector3.zero, player.transform.position);
		Assert.Equal("HandGun", Gun().gunID);
		Assert.Equal("12 / 36", PlayerCanvas.canvas.bulletText.text);
		Assert.Same(Gun().gunIcon, PlayerCanvas.canvas.gunImage.sprite);
		Assert.True(LoginMenu.Instance.loadingParent.activeSelf);
		// The loading panel stays up after hosting starts and is gone after ten seconds.
		Do("wait 10");
		Assert.False(LoginMenu.Instance.loadingParent.activeSelf);
	}

	[Fact]
	public void FindMatchJoinsAMatchWithRoomAndNeverAFullOne()
	{
		Do("match Full 2 2", "click JoinGameAuto.ListMatch", "wait 0.1");
		// A full match is neither joined nor replaced by a newly hosted one, so the list still
		// holds just that match.
		Assert.False(NetworkClient.active);
		Assert.Single(NetworkMatch.matches);

		Do("match Arena 6 1", "click JoinGameAuto.ListMatch", "wait 0.1");
		Assert.Contains("Joined Match", output.ToString());
		Assert.True(NetworkClient.active);
		Assert.False(NetworkServer.active);
		// The Arena match was listed second with one member, and joining raises it to two.
		Assert.Equal(2, NetworkMatch.matches[1].currentSize);
		Assert.Equal("alice", Player().playerName);
	}

	[Fact]
	public void OfflineOrAFailedJoinShowsFailedToFindMatch()
	{
		Do("offline", "click JoinGameAuto.ListMatch");
		Assert.Equal("Failed To Find Match", LoginMenu.Instance.Login_ErrorText.text);
		Do("wait 0.1");
		Assert.False(LoginMenu.Instance.loadingParent.activeSelf);
		Assert.Empty(NetworkMatch.matches);

		Do("online", "match Full 2 2", "click JoinGameAuto.StartMatch");
		// Resetting the error and showing loading again makes the next assertions depend only on
		// the failed join of the full match.
		LoginMenu.Instance.Login_ErrorText.text = "";
		LoginMenu.Instance.ShowLoading();
		Find<JoinGameAuto>().JoinMatch(NetworkMatch.matches[0]);
		Do("wait 0.1");
		Assert.False(LoginMenu.Instance.loadingParent.activeSelf);
		Assert.Equal("Failed To Find Match", LoginMenu.Instance.Login_ErrorText.text);
		Assert.False(NetworkClient.active);
	}

	[Fact]
	public void HostGameCreatesTheNamedRoomAndHostsIt()
	{
		Do("click HostGame.SetRoomName Arena");
		Find<HostGame>().CreateRoom();
		Assert.True(LoginMenu.Instance.loadingParent.activeSelf);
		Do("wait 0.1");
		Assert.False(LoginMenu.Instance.loadingParent.activeSelf);
		MatchInfoSnapshot match = NetworkMatch.matches.Single();
		Assert.Equal("Arena", match.name);
		// Rooms created this way hold up to six players.
		Assert.Equal(6, match.maxSize);
		Assert.True(NetworkServer.active);
		Assert.Equal("alice", Player().playerName);
	}

	[Fact]
	public void StartAndStopMatchStartAndStopTheMatchmaker()
	{
		Do("click JoinGameAuto.StopMatch");
		Assert.Null(NetworkManager.singleton.matchMaker);
		Do("click JoinGameAuto.StartMatch");
		Assert.True(NetworkManager.singleton.matchMaker != null);
		Do("click JoinGameAuto.StopMatch");
		Assert.Null(NetworkManager.singleton.matchMaker);
	}

	[Fact]
	public void RivalJoiningSpawnsAtTheOtherStartWithHisName()
	{
		Host(true);
		PlayerScript rival = Player(false);
		Assert.Equal("Rival", rival.playerName);
		Assert.Equal(new Vector3(0, 0, 10), rival.transform.position);
		Assert.Same(rival, GameManager.Get_Player(rival.name));
	}
}
