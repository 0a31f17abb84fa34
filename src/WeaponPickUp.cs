/*
 * Pickup that gives a gun and its ammo to a WeaponHandler. It refuses only when the matching gun's
 * reserve is full. An unowned gun is marked owned and equipped before the ammo goes in, and the
 * ammo amount is a synced value.
 */
using UnityEngine;
using UnityEngine.Networking;

public class WeaponPickUp : PickUp
{
	//=========================================================================================

	public string gunId;

	[SyncVar(hook = "OnAmmoChanged")]
	public int ammos = 30;
	
	//=========================================================================================

	public override bool PickUpObject( WeaponHandler Wh)
	{
		// An id with no matching gun skips everything below but still returns true.
		Weapon w = Wh.GetWeapon(gunId);


		if (w != null) 
		{
			if (w.bulletsLeft >= w.maxBullets)
			{
				Debug.Log("Full");
				return false;
			}

			if (!w.hasWeapon) 
			{
				// Marked owned before EquipeWeapon, then the ammo is added; AddAmmo may start a
				// reload if the magazine is empty.
				w.hasWeapon = true;
				Wh.EquipeWeapon(gunId);
				w.AddAmmo(ammos);
			} 

			else w.AddAmmo(ammos);

			Wh.UpdateGunData();
		}

		return true;
	}

	//=========================================================================================

	void OnAmmoChanged(int value) { ammos = value; }

}
