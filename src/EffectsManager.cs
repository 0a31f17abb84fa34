/*
 * Holds a shared physics-material asset and a scene-wide effects player that positions and
 * restarts particle systems, reached through a static Instance that is assigned in Start and stays
 * null until then.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Global/PhysicsMaterials")]
public class GlobalPhysicsMaterials : ScriptableObject
{
	public PhysicMaterial[] phMatreials;
}

public class EffectsManager : MonoBehaviour {

	public GlobalPhysicsMaterials materials;

	public ParticleSystem[] bulletImpactEffects;

	private static EffectsManager _instance;

	public static EffectsManager Instance
	{
		get
		{
			return _instance;
		}
	}

	// Use this for initialization
	void Start ()
	{
		_instance = this;
	}

	/// <summary>
	/// An inactive effect, such as a prefab asset, is instantiated and the copy is written back
	/// through ref, so the caller's later calls reuse that instance; stopping a running effect
	/// first makes Play restart it from the beginning.
	/// </summary>
	public void PlayEffect(ref ParticleSystem effect , Vector3 playPoint)
	{
		if (!effect.gameObject.activeInHierarchy)
			effect = CreateEffect (effect);
		
		effect.transform.position = playPoint;
		
		if (effect.isPlaying)
			effect.Stop ();
		
		effect.Play ();
	}

	public void StopEffect(ref ParticleSystem effect)
	{
		if (effect.isPlaying)
			effect.Stop ();
	}

	private ParticleSystem CreateEffect(ParticleSystem effect)
	{
		return Instantiate (effect);
	}
}
