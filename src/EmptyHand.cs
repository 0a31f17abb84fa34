using UnityEngine;

/// <summary>
/// Weapon subclass with an empty Update, so Tick never runs and it neither fires nor aims.
/// </summary>
public class EmptyHand : Weapon {

	//====================================================================================================
	// Use this for initialization
	void Start () 
	{
		base.Start ();
	}
	
	//====================================================================================================
	// Update is called once per frame
	void Update () 
	{
		
	}

	//====================================================================================================
}
