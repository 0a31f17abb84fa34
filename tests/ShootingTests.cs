/*
 * Checks firing, hits, kills, respawn, reload and aiming for a host named alice, with Rival joined
 * in front. The constructor sets the name before hosting so kill messages carry it, then waits
 * half a second. Equip grants a gun and switches to it. HealthOf reads the private health value by
 * reflection so the tests can compare exact numbers.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class ShootingTests : Play
{
	public ShootingTests()
	{
		UserAccountManager.PlayerUsername = "alice";
		Host(true);
		Do("wait 0.5");
	}

	/// <summary>
	/// The cast to float only holds if currentHealth is stored as a float; otherwise the unboxing
	/// throws.
	/// </summary>
	static float HealthOf(PlayerScript p) { return (float)typeof(Health).GetField("currentHealth", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p.GetComponent<Health>()); }

	static Weapon Equip(string id)
	{
		WeaponHandler handler = Player().GetComponent<WeaponHandler>();
		// Marks the gun as owned before equipping it; the 1.5 s wait lets the switch finish before
		// currentWeapon is read.
		handler.GetWeapon(id).hasWeapon = true;
		handler.EquipeWeapon(id);
		Do("wait 1.5");
		return handler.currentWeapon;
	}

	[Fact]
	public void ShotTakesABulletWithEffectsAndImpactAndFireRateLimitsIt()
	{
		Weapon gun = Gun();
		Camera cam = Player().GetComponent<PlayerFire>().fpsCam;
		// Two presses in a row fire once: the 12-round magazine drops only to 11, showing the
		// fire-rate limit.
		Do("press Fire1", "press Fire1");
		Assert.Equal(11, gun.currentBullets);
		Assert.Equal("11 / 36", PlayerCanvas.canvas.bulletText.text);
		Assert.Same(gun.fireSound, gun.GetComponent<AudioSource>().clip);
		Assert.True(gun.muzzleFlash.isPlaying);
		Assert.NotEqual(Vector3.zero, cam.transform.localPosition);
		Assert.InRange(cam.transform.localEulerAngles.x, 1, 30);
		Assert.True(Player().GetComponent<ThirdPersonViewer>().TpsWeapons[0].muzzleFlash.isPlaying);
		ParticleSystem impact = EffectsManager.Instance.bulletImpactEffects[1];
		Assert.True(impact.gameObject.activeInHierarchy);
		Assert.Equal(9.5f, impact.transform.position.z, 3);
		// Right after a shot the accuracy reduction equals the addition, and after 1.1 s and
		// another shot it still does, while the same impact effect slot is reused.
		Assert.Equal(gun.acuraccyAddition, gun.acuraccyReduction);
		Do("wait 1.1", "press Fire1");
		Assert.Same(impact, EffectsManager.Instance.bulletImpactEffects[1]);
		Assert.Equal(0, gun.acuraccyReduction - gun.acuraccyAddition);

		Weapon machineGun = Equip("MachineGun");
		// Holding fire for one second on the machine gun should use between 7 and 10 rounds, which
		// leaves room for frame timing.
		Do("hold Fire1", "wait 1", "release Fire1");
		Assert.InRange(machineGun.bulletsPerMagezine - machineGun.currentBullets, 7, 10);
	}

	[Fact]
	public void ShotsKillRivalOnceAndHeRespawnsAtFullHealth()
	{
		PlayerScript rival = Player(false);
		Do("press Fire1");
		Assert.Equal("<color=red>Hit</color>", PlayerCanvas.canvas.hitText.text);
		Assert.Equal(75, HealthOf(rival));
		// The first hit took 25, from 100 to 75, so four more hits exceed what is left; the last
		// lands on a dead rival and must not add a second kill or death.
		for (int i = 0; i < 4; i++)
			Do("wait 0.4", "press Fire1");
		Assert.Equal(1, Player().kills);
		Assert.Equal(1, rival.deaths);
		Assert.Contains("alice </color> Killed <color=red>Rival", PlayerCanvas.canvas.logText.text);
		Assert.Equal("alice killed Rival", Find<KillfeedItem>().text.text);
		Assert.True(rival.GetComponent<Animator>().GetBool("death"));
		// After 4.1 s the log clears, the death flag resets and health is back to 100; the
		// killfeed item is gone one second later.
		Do("wait 4.1");
		Assert.Equal("", PlayerCanvas.canvas.logText.text);
		Assert.False(rival.GetComponent<Animator>().GetBool("death"));
		Assert.Equal(100, HealthOf(rival));
		Do("wait 1");
		Assert.Null(Find<KillfeedItem>());
	}

	[Fact]
	public void LocalPlayerHitShowsDamageAndRespawnsRefilled()
	{
		string me = Player().name;
		// Rival's remote CmdShootCommand hits the local player for 10, showing 90; a further 90
		// brings health to zero and death.
		Do("press Fire1", "remote Rival PlayerFire.CmdShootCommand " + me + " 10");
		Assert.Equal("90", PlayerCanvas.canvas.healthText.text);
		Assert.True(PlayerCanvas.canvas.damageIndicators[0].activeSelf);
		Assert.NotEqual(Vector3.zero, Player().GetComponent<PlayerFire>().fpsCam.transform.localPosition);
		Do("remote Rival PlayerFire.CmdShootCommand " + me + " 90");
		Assert.True(Player().GetComponent<Health>().isDead);
		// Three seconds later the player has respawned with 100 health, a full 12-round magazine
		// and the maximum reserve.
		Do("wait 3");
		Assert.Equal("100", PlayerCanvas.canvas.healthText.text);
		Assert.Equal(12, Gun().currentBullets);
		Assert.Equal(Gun().maxBullets, Gun().bulletsLeft);
	}

	[Fact]
	public void ReloadFillsFromReserveAfterReloadTimeAndOnlyWithReserve()
	{
		Weapon gun = Gun();
		// Two spaced shots leave 10 of 12; reloading locks firing, then draws two from the 36
		// reserve, giving "12 / 34" once reloadTime passes.
		Do("press Fire1", "wait 0.4", "press Fire1", "press Reload");
		Assert.True(gun.interacting);
		Assert.False(gun.canFire);
		Assert.True(Player().GetComponent<Animator>().GetBool("reload"));
		Do("wait " + gun.reloadTime);
		Assert.Equal("12 / 34", PlayerCanvas.canvas.bulletText.text);

		// Firing with an empty magazine starts a reload on its own, but with magazine and reserve
		// both empty it does not.
		gun.currentBullets = 0;
		Do("wait 0.4", "press Fire1");
		Assert.True(gun.interacting);
		Do("wait " + gun.reloadTime);
		gun.currentBullets = gun.bulletsLeft = 0;
		Do("press Fire1");
		Assert.False(gun.interacting);
	}

	[Fact]
	public void AimMovesGunAndViewHidesCrosshairAndSniperScopesLate()
	{
		Weapon gun = Gun();
		Do("press Fire2", "wait 1");
		// After a second of aiming, the gun sits within 0.01 of its aim position and the camera
		// reaches aimFov; pressing again brings the crosshair back.
		Assert.InRange((gun.aimingPosition - gun.transform.localPosition).magnitude, 0, 0.01f);
		Assert.Equal(gun.aimFov, gun.GetComponentInParent<Camera>().fieldOfView, 1);
		Assert.False(PlayerCanvas.canvas.crossHair.activeSelf);
		Do("press Fire2", "wait 1");
		Assert.True(PlayerCanvas.canvas.crossHair.activeSelf);

		Weapon sniper = Equip("Sniper");
		Renderer model = sniper.GetComponentInChildren<Renderer>();
		// The sniper scope shows only between 0.1 and 0.2 s after aiming starts and hides the gun
		// model; pressing again within 0.1 s cancels it before it shows.
		Do("press Fire2", "wait 0.1");
		Assert.False(PlayerCanvas.canvas.sniperScope.activeSelf);
		Do("wait 0.1");
		Assert.True(PlayerCanvas.canvas.sniperScope.activeSelf);
		Assert.False(model.enabled);
		Do("press Fire2", "wait 0.2");
		Assert.False(PlayerCanvas.canvas.sniperScope.activeSelf);
		Assert.True(model.enabled);
		Do("press Fire2", "wait 0.1", "press Fire2", "wait 0.1");
		Assert.False(PlayerCanvas.canvas.sniperScope.activeSelf);
	}
}
