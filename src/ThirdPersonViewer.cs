/*
 * Drives the third-person body model that other players see: locomotion blend values, the held gun
 * model, and the reload and death animations. Init must run first, to pick the first gun model and
 * cache PlayerScript. Tick feeds only the local player's stick axes into the animator. Equip and
 * reload arrive as client RPCs, so every copy of the player updates. FireWeapon plays the current
 * model's shot effects on whichever machine calls it.
 */
using UnityEngine.Networking;
using UnityEngine;

public class ThirdPersonViewer : NetworkBehaviour {

	//=========================================================================================

	public Transform fpsCam;
	public GameObject[] demoGuns;

	float horizontal;
	float vertical;
	[SerializeField]
	Animator anim;
	public ThirdPersonWeapon[] TpsWeapons;

	ThirdPersonWeapon currWeapon;
	PlayerScript playerScript;
	
	//=========================================================================================
	
	public void Init()
	{
		playerScript = GetComponent <PlayerScript>();
		
		currWeapon = TpsWeapons [0];
		currWeapon.gameObject.SetActive (true);
	}
	
	//=========================================================================================

	public void Tick () 
	{
		if( !isLocalPlayer )
		{			
			return;
		}

		// These locals shadow the fields of the same name, so the fields stay unset.
		float horizontal = ControlFreak2.CF2Input.GetAxis("Horizontal");
		float vertical = ControlFreak2.CF2Input.GetAxis("Vertical");

		anim.SetFloat ("vertical", vertical);
		anim.SetFloat ("horizontal", horizontal);
	}

	//=========================================================================================

	[ClientRpc]
	public void RpcEquipWeapon(int tpsWtype, string wId)
	{
		foreach (var tw in TpsWeapons) 
		{
			// Hiding every model first leaves at most one showing; if no id matches, none shows
			// and currWeapon keeps its previous value.
			tw.gameObject.SetActive (false);
		}

		for (int i = 0; i < TpsWeapons.Length; i++) 
		{
			if (TpsWeapons [i].id == wId) 
			{
				TpsWeapons [i].gameObject.SetActive (true);
				currWeapon = TpsWeapons [i];
				break;
			}
		}

		// Restarts the Equip state instantly on layer 1, the layer whose weight DieAndRevive sets.
		anim.CrossFade ("Equip",0,1);
		anim.SetInteger ("gun", tpsWtype);
	}

	//=========================================================================================
	
	[ClientRpc]
	public void RpcReloadWeapon()
	{
		// Only set true here; nothing in this class clears it.
		anim.SetBool("reload", true);

	}

	//=========================================================================================

	public void FireWeapon()
	{
		currWeapon.Fire ();
	}

	//=========================================================================================

	public void DieAndRevive( bool die)
	{
		anim.SetBool ("death", die);
		
		if (die) 
		{
			// Weight 0 turns off layer 1 while dead, and reviving restores its full weight.
			anim.SetLayerWeight(1,0);
		} 

		else 
		{
			anim.SetLayerWeight(1,1);
		}
	}
	
	//=========================================================================================

}
