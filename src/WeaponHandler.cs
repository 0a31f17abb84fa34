/*
 * Manages the local player's weapon inventory and pickups over the network. Init builds the gunID
 * lookup and equips the starting weapon, and it must run before Tick, GetWeapon or EquipeWeapon,
 * which read weaponsDic and cam. Tick runs once per frame for the local player only: it handles
 * the drop key, the pickup raycast and the HUD. Server commands destroy consumed pickups and spawn
 * dropped-weapon pickups, and CmdEquipNetworkWeapon forwards equips to ThirdPersonViewer's RPC.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

public class WeaponHandler : NetworkBehaviour
{

	/// <summary>
	/// Equipped by Init and ResetWeapon; nothing is equipped unless this id is in weaponsDic with
	/// hasWeapon set.
	/// </summary>
	public string initialWeaponID;

	[HideInInspector]
	public Dictionary<string,Weapon> weaponsDic;

	public Weapon[] weapons;

	public Weapon currentWeapon;

	private int pickUpLayer;

	/// <summary>
	/// Read this frame in Tick just before HandlePickup uses it.
	/// </summary>
	private bool pickInput;

	[SerializeField]
	private bool objecInfront;

	private bool pause;

	private Camera cam;

	public WeaponPickUp[] weaponPickups;

	public GameObject pickUpButton;

	public ThirdPersonViewer tpsViewr;

	private static WeaponHandler _instance;

	/// <summary>
	/// Lazy lookup that logs an error and returns null when the scene has no WeaponHandler.
	/// </summary>
	public static WeaponHandler Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<WeaponHandler> ();
			}

			if (_instance == null)
			{
				Debug.LogError ("There Is No Weapon Manager In The Scene");
			}

			return _instance;
		}
	}

	/// <summary>
	/// cam must be set before HandlePickup raycasts, and AddWeapons must run before EquipeWeapon
	/// reads the dictionary.
	/// </summary>
	public void Init()
	{
		pickUpLayer = LayerMask.GetMask ("PickUps");

		cam = GetComponentInChildren <Camera> ();

		tpsViewr = GetComponent<ThirdPersonViewer> ();

		AddWeapons ();

		EquipeWeapon (initialWeaponID);
	}

	public void Tick()
	{
		if (!isLocalPlayer)
			return;
		
		if((currentWeapon != null) &&(ControlFreak2.CF2Input.GetKeyDown (KeyCode.H)))
		{
			DropWeapon ();
		}

		pickInput = ControlFreak2.CF2Input.GetButtonDown ("Pick");

		HandlePickup ();

		PlayerCanvas.canvas.SetPickupButton (objecInfront);

		bool showScore = false;

		if (ControlFreak2.CF2Input.GetKey (KeyCode.Tab) || ControlFreak2.CF2Input.GetButton("Score"))
		{
			showScore = true;
		}

		PlayerCanvas.canvas.WriteTime (NetworkedTimer.singleton.timer);

		PlayerCanvas.canvas.ShowPause (pause);

		PlayerCanvas.canvas.ShowScoreBoard (showScore);

		// The toggle comes after ShowPause, so the canvas shows the new pause state on the next
		// tick.
		if (ControlFreak2.CF2Input.GetButtonDown ("Pause"))
		{
			pause = !pause;
		}

	}

	void HandlePickup()
	{
		objecInfront = false;

		// Integer division picks the screen centre, e.g. 1920x1080 gives (960, 540).
		Vector3 screenCenter = new Vector3 (Screen.width / 2, Screen.height / 2 , 0);

		Ray ray = cam.ScreenPointToRay (screenCenter);

		RaycastHit hit;

		// Only colliders on the PickUps layer within 4 units of the crosshair count.
		if (Physics.Raycast (ray, out hit, 4f ,pickUpLayer)) 
		{
			PickUp pickUp = hit.collider.GetComponent <PickUp> ();

			if (pickUp != null)
				objecInfront = true;

			// The server is asked to destroy the pickup only when PickUpObject returns true.
			if (objecInfront && pickInput) 
			{
				if (pickUp.PickUpObject (this))
					CmdDestroyPickupObject (pickUp.gameObject);
			} 
		}
	}

	[Command]
	void CmdDestroyPickupObject(GameObject pickObj)
	{
		// Ignores a null object or one without a PickUp, so only pickups can be destroyed this
		// way.
		if (pickObj == null || pickObj.GetComponent <PickUp> () == null)
			return;

		Destroy (pickObj);
	}

	void AddWeapons ()
	{
		weaponsDic = new Dictionary<string, Weapon> ();

		if (weapons != null)
		{
			for (int i = 0; i < weapons.Length; ++i) 
			{
				// Dictionary.Add throws on a duplicate or null gunID, so every gunID in weapons
				// must be unique.
				weaponsDic.Add (weapons [i].gunID, weapons [i]);
			}
		}
	}

	public Weapon GetWeapon(string id)
	{
		Weapon wp = null;

		// An unknown id yields null; TryGetValue throws if id is null.
		if (weaponsDic.TryGetValue (id, out wp)) 
		{
			return wp;
		}

		return null;
	}

	[ClientCallback]
	public void DropWeapon ()
	{
		if (!NetworkClient.active)
		{
			return;
		}

		// Weapons that are not shootable can never be dropped.
		if ((currentWeapon == null) || (!currentWeapon.shootable))
			return;
		
		int dropId = GetWeaponToDrop (currentWeapon.gunID);

		int ammos = currentWeapon.bulletsLeft;

		// Only the reserve bulletsLeft travels with the pickup; the loaded magazine is not sent.
		CmdOnWeaponPickSpawn (dropId , ammos);

		currentWeapon.hasWeapon = false;

		currentWeapon.gameObject.SetActive (false);

		currentWeapon.bulletsLeft = 0;

		currentWeapon = null;

		// Equips the first weapon in array order that is still held; if none is held,
		// currentWeapon stays null.
		for (int i = 0; i < weapons.Length; ++i) 
		{
			if (weapons [i].hasWeapon) 
			{
				EquipeWeapon (weapons [i].gunID);

				break;
			}
		}
	}


	[Command]
	void CmdOnWeaponPickSpawn (int id , int curAmmo)
	{
		// The server bounds-checks the client-supplied index before instantiating.
		if (weaponPickups == null || id < 0 || id >= weaponPickups.Length || weaponPickups [id] == null)
			return;

		// The pickup appears 2 units in front of the player with world-aligned rotation.
		GameObject pickupObj = Instantiate (weaponPickups [id].gameObject, transform.position + (transform.forward * 2f) , Quaternion.identity);

		NetworkServer.Spawn (pickupObj);

		WeaponPickUp wp = pickupObj.GetComponent <WeaponPickUp> ();

		wp.ammos = curAmmo;
	}

	/// <summary>
	/// Linear scan returning the first pickup whose gunId matches; with no match, or an empty
	/// array, it returns 0, so the first prefab is spawned.
	/// </summary>
	int GetWeaponToDrop (string id)
	{
		int toReturn = 0 ;

		for (int i = 0; i < weaponPickups.Length; ++i) 
		{
			if (weaponPickups[i].gunId == id)
			{
				toReturn = i;

				break;
			}
		}

		return toReturn;
	}
	[ClientCallback]
	public void EquipeWeapon(string id)
	{
		if (!NetworkClient.active)
		{
			return;
		}

		Weapon wp = null;

		// Unknown ids are ignored, and requests for an unheld weapon or the current one return
		// without change.
		if(weaponsDic.TryGetValue(id , out wp))
		{
			if(!wp.hasWeapon)
			{
				Debug.Log ("You Don't Have This Weapon Right Now .....SO...... Yeah");
				return;
			}
			
			if (currentWeapon != null)
			{
				if (currentWeapon.gunID == wp.gunID)
				{
					Debug.Log ("You Already Have This Weapon Idiot");
					return;
				}

				currentWeapon.gameObject.SetActive (false);

				// If the current weapon is not shootable, DropWeapon returns early and that weapon
				// simply stays hidden.
				DropWeapon ();

				// DropWeapon equips the first weapon still held, which may not be this one.
				if (currentWeapon != null)
					currentWeapon.gameObject.SetActive (false);
			}

			wp.gameObject.SetActive (true);

			currentWeapon = wp;

			// Sends the weapon type as an int along with its id so other clients can show it
			// through ThirdPersonViewer.
			CmdEquipNetworkWeapon ((int)currentWeapon.type , currentWeapon.gunID);

			UpdateGunData ();
		}
	}

	/// <summary>
	/// The magazine and reserve are refilled even when the initial weapon was already current and
	/// EquipeWeapon returned early.
	/// </summary>
	public void ResetWeapon()
	{
		EquipeWeapon (initialWeaponID);

		if (currentWeapon == null)
			return;

		currentWeapon.bulletsLeft = currentWeapon.maxBullets;

		currentWeapon.currentBullets = currentWeapon.bulletsPerMagezine;

		UpdateGunData ();
	}

	[Command]
	public void CmdEquipNetworkWeapon(int type ,string id)
	{
		tpsViewr.RpcEquipWeapon (type , id);
	}

	/// <summary>
	/// Only the local player's HUD is updated; with no current weapon nothing changes.
	/// </summary>
	public void UpdateGunData()
	{
		if (currentWeapon == null)
			return;
		
		if (isLocalPlayer) 
		{
			PlayerCanvas.canvas.WriteGunImage (currentWeapon.gunIcon);

			PlayerCanvas.canvas.WriteBulletCount (currentWeapon.currentBullets, currentWeapon.bulletsLeft);
		}
	}
}
