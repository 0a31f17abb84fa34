/*
 * Checks weapon and ammo pickups in a freshly hosted match: the prompt, taking or topping up a
 * gun, refusing a full reserve, ammo pickups, dropping the held gun, and spawner timing. The
 * constructor hosts a match and waits one second so the spawned pickups exist. The Lying helper
 * counts pickups still in the world, so most tests tell whether a pickup was taken or left by that
 * count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests : Play
{
	public PickupTests()
	{
		Host();
		// The spawner test shows pickups appear after one second, so this wait is needed before
		// any pickup is there to take.
		Do("wait 1");
	}

	/// <summary>
	/// Searches every object for WeaponPickUp components with a matching gunId; an empty array
	/// means none is lying in the world.
	/// </summary>
	static WeaponPickUp[] Lying(string gunId) { return Engine.All().SelectMany(g => g.GetComponents<WeaponPickUp>()).Where(p => p.gunId == gunId).ToArray(); }

	[Fact]
	public void PromptShowsWhileAPickupIsWithinFourMetresAhead()
	{
		Assert.True(PlayerCanvas.canvas.pickupButton.activeSelf);
		// At z -3 the pickup is no longer within the four metres ahead, so the prompt must hide
		// after the next step.
		Player().transform.position = new Vector3(0, 0, -3);
		Do("");
		Assert.False(PlayerCanvas.canvas.pickupButton.activeSelf);
	}

	[Fact]
	public void WeaponPickupGrantsAndEquipsTheGunOrAddsAmmoUnlessFull()
	{
		Do("press Pick");
		Weapon gun = Gun();
		Assert.Equal("MachineGun", gun.gunID);
		Assert.Equal(90, gun.bulletsLeft);
		Assert.Same(gun.gunIcon, PlayerCanvas.canvas.gunImage.sprite);
		Assert.Equal("30 / 90", PlayerCanvas.canvas.bulletText.text);
		Assert.Empty(Lying("MachineGun"));
		Assert.Single(Lying("HandGun"));

		// A second copy of the same prefab, placed just ahead; taking it while already holding the
		// gun adds 30 to the reserve, from 90 to 120.
		Object.Instantiate(Player().GetComponent<WeaponHandler>().weaponPickups[1].gameObject, new Vector3(0, 1.6f, 1), Quaternion.identity);
		Do("press Pick");
		Assert.Equal(120, gun.bulletsLeft);
		Object.Instantiate(Player().GetComponent<WeaponHandler>().weaponPickups[1].gameObject, new Vector3(0, 1.6f, 1), Quaternion.identity);
		Do("press Pick");
		// A third copy is refused with "Full" on the captured console, the reserve stays at 120,
		// and the pickup is left lying.
		Assert.Contains("Full", output.ToString());
		Assert.Equal(120, gun.bulletsLeft);
		Assert.Single(Lying("MachineGun"));
	}

	[Fact]
	public void AmmoPickupAddsToItsGunsReserveUpToMax()
	{
		// With the gun pickup removed, Pick collects the ammo pickup instead; starting five under
		// max shows that the add stops at max.
		Object.Destroy(Lying("MachineGun")[0].gameObject);
		Gun().bulletsLeft = Gun().maxBullets - 5;
		Do("press Pick");
		Assert.Equal(Gun().maxBullets, Gun().bulletsLeft);
		Assert.Equal("12 / " + Gun().maxBullets, PlayerCanvas.canvas.bulletText.text);
		Assert.Null(Find<AmmoPickup>());
	}

	[Fact]
	public void DropSpawnsThePickupAheadWithItsReserveButNeverTheEmptyHand()
	{
		// The drop lands at z 2 with the hand gun's 36-round reserve and a network id; a second
		// drop while empty-handed spawns nothing.
		Do("press H");
		WeaponPickUp dropped = Lying("HandGun").Single();
		Assert.Equal(new Vector3(0, 0, 2), dropped.transform.position);
		Assert.Equal(36, dropped.ammos);
		Assert.NotEqual(0u, dropped.netId);
		Assert.Equal("EmptyHand", Gun().gunID);
		Do("press H");
		Assert.Equal("EmptyHand", Gun().gunID);
		Assert.Single(Lying("HandGun"));
	}

	[Fact]
	public void SpawnerSpawnsAfterOneSecondAndAgainOnALaterRunOnceTaken()
	{
		// Boots and hosts again so timing starts at zero: no pickup at 0.8 s and one at 1 s; after
		// it is taken, none 39 s later and a new one a second after that.
		Program.Boot();
		Host();
		Do("wait 0.8");
		Assert.Empty(Lying("MachineGun"));
		Do("wait 0.2");
		Assert.Single(Lying("MachineGun"));
		Do("press Pick", "wait 39");
		Assert.Empty(Lying("MachineGun"));
		Do("wait 1");
		Assert.Single(Lying("MachineGun"));
	}
}
