/*
 * Weapon that, when it has a scope, swaps the gun model for a full-screen scope overlay a short
 * delay after aiming starts. Update runs the base Tick first so the aiming flag is current, then
 * checks aiming and reload state every frame. Entering the scope goes through a delayed coroutine
 * that checks the state again, while leaving is immediate and shows the child renderers again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sniper : Weapon {

	//====================================================================================================

	public bool hasScope;
	Renderer[] renderers;
	float nextScope;
	
	//====================================================================================================

	public override void Start()
	{
		// Cached before the base start so the scope can hide every renderer under the gun.
		renderers = GetComponentsInChildren<Renderer>();
		base.Start ();
	}

	//====================================================================================================

	void Update () 
	{
		Tick ();

		if(hasScope)
		{
			HandleScopeAiming();
		}
	}

	//====================================================================================================
	void HandleScopeAiming()
	{
		// A reload (interacting) counts as not scoped, so reloading drops the scope at once.
		bool scoped = aiming && !interacting;

		// While aimed, one delayed scope is queued at a time; letting go of the aim ends the wait.
		if(scoped)
		{
			if(Time.time >= nextScope)
			{
				// While aimed, a new pass starts every 0.15s: aiming at 1.00 shows the scope at
				// 1.15, and later passes apply the same state again.
				nextScope = Time.time + 0.15f;
				StartCoroutine(OnScoped(scoped));
			}
		}
		else
		{
			// Zero lets the next aim start its delay on its very first frame.
			nextScope = 0;
			OnUnscoped(scoped);
		}
	}

	//====================================================================================================
	void OnUnscoped(bool scoped)
	{
		PlayerCanvas.canvas.SetSniperScope(scoped);

		for(int i = 0; i < renderers.Length; i ++)
		{
			renderers[i].enabled = !scoped;
		}
	}

	//====================================================================================================
	IEnumerator OnScoped(bool scoped )
	{
		yield return new WaitForSeconds(0.15f);

		// Letting go or starting a reload during the wait cancels this pass; ReloadWeapon's
		// StopAllCoroutines also ends pending passes.
		if(!aiming || interacting)
			yield break;

		PlayerCanvas.canvas.SetSniperScope(scoped);

		for(int i = 0; i < renderers.Length; i ++)
		{
			renderers[i].enabled = !scoped;
		}
	}

	//====================================================================================================
}
