/*
 * Base for networked pickups; PickUpObject returns whether the object was consumed, which
 * WeaponHandler uses to decide whether to ask the server to destroy it.
 */
using UnityEngine;
using UnityEngine.Networking;


public abstract class PickUp : NetworkBehaviour
{
	public abstract bool PickUpObject (WeaponHandler wh);
}
