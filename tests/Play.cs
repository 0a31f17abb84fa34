using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new world from the start for each test, with its own PlayerPrefs file.
/// </summary>
public abstract class Play : IDisposable
{
	protected StringWriter output = new StringWriter();

	protected Play()
	{
		PlayerPrefs.file = Path.GetTempFileName();
		UserAccountManager.PlayerUsername = null;
		ConsoliAds.Instance.interstitials = 0;
		Console.SetOut(output);
		Program.Boot();
	}

	public void Dispose()
	{
		File.Delete(PlayerPrefs.file);
	}

	protected static void Do(params string[] commands)
	{
		foreach (string command in commands)
			Program.Do(command);
	}

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	protected static PlayerScript Player(bool local = true)
	{
		return Engine.All().SelectMany(g => g.GetComponents<PlayerScript>()).First(p => p.isLocalPlayer == local);
	}

	/// <summary>Hosts a new match from the game scene, with Rival joined in front.</summary>
	protected static void Host(bool rival = false)
	{
		Do("click JoinGameAuto.Play", "click JoinGameAuto.ListMatch", "wait 0.1");
		if (rival)
			Do("join Rival", "wait 0.1");
	}

	protected static Weapon Gun() { return Player().GetComponent<WeaponHandler>().currentWeapon; }
}
