/*
 * A weapon that keeps the base setup and advances the shared fire timer and aim handling every
 * frame.
 */
using UnityEngine;

public class MachineGun : Weapon {

	//====================================================================================================

	public override void Start()
	{
		base.Start();
	}
	
	//====================================================================================================
	// Update is called once per frame
	void Update () 
	{
		// Needed each frame so canFire and the aim state stay current.
		Tick ();
	}

	//====================================================================================================
}
