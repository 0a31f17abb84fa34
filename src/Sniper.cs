using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds an optional scope overlay that hides the gun model while aimed.
/// </summary>
public class Sniper : Weapon {

	//====================================================================================================

	public bool hasScope;
	Renderer[] renderers;
	
	//====================================================================================================

	public override void Start()
	{
		// Renderers are collected before base setup so scope toggling can hide them.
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
		bool z = aiming && !interacting;

		// A coroutine starts every frame while aimed, so several delayed calls can be queued at
		// once.
		if(z)
		{
			StartCoroutine(OnScoped(z));
		}
		else
		{
			OnUnscoped(z);
		}
	}

	//====================================================================================================
	void OnUnscoped(bool z)
	{
		PlayerCanvas.canvas.SetSniperScope(z);

		for(int i = 0; i < renderers.Length; i ++)
		{
			renderers[i].enabled = !z;
		}
	}

	//====================================================================================================
	IEnumerator OnScoped(bool z )
	{
		// The overlay appears 0.15 seconds after aiming begins.
		yield return new WaitForSeconds(0.15f);

		PlayerCanvas.canvas.SetSniperScope(z);

		for(int i = 0; i < renderers.Length; i ++)
		{
			renderers[i].enabled = !z;
		}
	}

	//====================================================================================================
}
