/*
 * Third-person gun model that plays its fire sound and muzzle flash when the viewer calls Fire.
 */
using UnityEngine;

public class ThirdPersonWeapon : MonoBehaviour {
	
	//=========================================================================================

	public string id;

	public ParticleSystem muzzleFlash;
	
	[SerializeField]
	AudioSource tpsAudio;

	public AudioClip fireSound;

	//=========================================================================================

	public void Fire()
	{
		tpsAudio.clip = fireSound;
		tpsAudio.Play ();

		if (muzzleFlash.isPlaying) 
		{
			// Stopping first restarts the flash on every shot, even if the last one is still
			// playing.
			muzzleFlash.Stop ();
		}
		muzzleFlash.Play ();
	}
	
	//=========================================================================================
}
