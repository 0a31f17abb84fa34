/*
 * Adds its stored ammo to the held weapon matching gunId and refreshes the HUD, and always reports
 * success, so the pickup is consumed even when no weapon matches.
 */
using UnityEngine;
using UnityEngine.Networking;
public class AmmoPickup : PickUp
{
	public string gunId;

	public int ammos;

	public override bool PickUpObject (WeaponHandler wh)
	{
		Weapon w = wh.GetWeapon (gunId);

		if (w != null)
		{
			w.AddAmmo (ammos);
			wh.UpdateGunData ();
		}

		return true;
	}
}
