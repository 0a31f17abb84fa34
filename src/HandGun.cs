/*
 * A weapon that keeps the base setup and runs the shared fire-timer and aim logic every frame.
 */
using UnityEngine;

public class HandGun : Weapon 
{
    //=========================================================================================
    public override void Start()
    {
        base.Start();
    }

    //=========================================================================================
    // Update is called once per frame
    void Update () 
	{
        // Without this call canFire is never recomputed and aiming never moves the gun.
        Tick();
	}

    //=========================================================================================
}
