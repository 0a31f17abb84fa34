/*
 * Declares private fields for two movement axes and six button states; Start and Update have empty
 * bodies, so the component reads no input.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour {

	//=========================================================================================
	
	float vertical;
	float horizontal;
	bool fireInput;
	bool reloadInput;
	bool aimInput;
	bool jumpInput;
	bool pickInput;
	bool dropInput;
	
	//=========================================================================================

	void Start()
	{}

	//=========================================================================================

	void Update () {}
	
	//=========================================================================================

}
