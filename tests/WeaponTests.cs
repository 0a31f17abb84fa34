/*
 * Checks that a reload waits for reloadTime and moves only what the reserve holds (5 plus 4 gives
 * 9, leaving 0), and that AddAmmo stops the reserve at maxBullets.
 */
using Xunit;

public class WeaponTests : Play
{
	[Fact]
	public void ReloadMovesWhatFitsFromReserveAfterReloadTimeAndAddAmmoCaps()
	{
		Host();
		Weapon gun = Gun();
		gun.currentBullets = 5;
		gun.bulletsLeft = 4;
		gun.ReloadWeapon();
		Do("wait 1");
		Assert.Equal(5, gun.currentBullets);
		Do("wait " + gun.reloadTime);
		Assert.Equal(9, gun.currentBullets);
		Assert.Equal(0, gun.bulletsLeft);

		gun.AddAmmo(gun.maxBullets + 10);
		Assert.Equal(gun.maxBullets, gun.bulletsLeft);
	}
}
