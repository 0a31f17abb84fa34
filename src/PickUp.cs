using UnityEngine;
using UnityEngine.Networking;


public abstract class PickUp : NetworkBehaviour
{
	public abstract void PickUpObject (WeaponHandler wh);
}
