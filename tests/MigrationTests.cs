/*
 * Checks host migration after the host of a joined match is lost, and the peer list the host
 * keeps. JoinAndLoseHost joins an Arena match already listing the given number of members, then
 * drops its host.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class MigrationTests : Play
{
	static void JoinAndLoseHost(int players)
	{
		Do("click JoinGameAuto.Play", "match Arena 6 " + players, "click JoinGameAuto.ListMatch", "wait 0.1", "hostlost");
	}

	[Fact]
	public void LowestRemainingPeerBecomesHostKeepingItsPlayer()
	{
		JoinAndLoseHost(1);
		// With one listed member, the local player is the lowest remaining peer and takes over as
		// host.
		Assert.Contains("1 Is now New Host", output.ToString());
		Assert.True(NetworkServer.active);
		Assert.True(Player().isServer);
		Assert.Equal("Arena-host", NetworkManager.singleton.matchInfo.address);
		Do("wait 1");
		Assert.NotNull(Find<WeaponPickUp>());
	}

	[Fact]
	public void OtherwiseReconnectsToThePeerBelow()
	{
		JoinAndLoseHost(2);
		Assert.False(NetworkServer.active);
		Assert.True(HostMigration.Instance.waitingReconnectToNewHost);
		// With two members another peer ranks below, so the client waits and reconnects to it.
		Assert.Equal("Arena-peer1", NetworkManager.singleton.networkAddress);
		Assert.Equal("Arena-peer1", NetworkManager.singleton.client.connection.address);
		Assert.DoesNotContain(HostMigration.Instance.peerInfo, p => p.isHost);
	}

	[Fact]
	public void HostSendsThePeerListOnEachConnection()
	{
		Host();
		Assert.Equal(new[] { 0 }, HostMigration.Instance.peerInfo.Select(p => p.connectionId));
		Do("join Rival");
		// Each joining connection is appended after the host's own localhost entry.
		Assert.Equal(new[] { "localhost", "Rival" }, HostMigration.Instance.peerInfo.Select(p => p.address));
		Assert.Equal(new[] { 0, 1 }, HostMigration.Instance.peerInfo.Select(p => p.connectionId));
	}
}
