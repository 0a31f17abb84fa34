/*
 * Shakes the first child's local position (the camera) around its starting point for a set time,
 * then eases it back, with StartShake arming the countdown and ShakeActual running it each frame
 * from Update.
 */
using UnityEngine;

public class Shaker : MonoBehaviour {

	private Transform camTransform;

	private static Shaker _instance;

	public float shakeDuration;
	public float shakeSpeed;
	public float shakeAmount;

	private float time;
	private float amountchange;

	private bool startShake;

	private float targetShakeAmount;

	private Vector3 shakeVelocity; 
	private Vector3 basePosition; 

	/// <summary>
	/// Lazily finds the scene's Shaker on first use, so it can be called before this component's
	/// Start.
	/// </summary>
	public static Shaker Instance
	{
		get
		{
			if (_instance == null) 
			{
				_instance = FindObjectOfType<Shaker> ();
			}
			return _instance;
		}
	}

	// Use this for initialization
	void Start () {

		// Child 0 must exist; its local position at start becomes the rest point every shake
		// returns to.
		camTransform = transform.GetChild (0);

		basePosition = camTransform.localPosition;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(ControlFreak2.CF2Input.GetButtonDown("Jump"))
		{
			StartShake ();
		}

		ShakeActual ();
	}

	void ShakeActual()
	{

		if (startShake) 
		{
			time -= Time.deltaTime;

			amountchange -= 0.02f;

			if(time <= 0f)
			{
				startShake = false;
				time = 0f;
				amountchange = targetShakeAmount;
			}

			// A new random point within targetShakeAmount of the rest position is chosen each
			// frame, and SmoothDamp with smoothTime shakeSpeed * deltaTime pulls toward it, giving
			// a jitter rather than a jump.
			Vector3 targetPos = basePosition + Random.insideUnitSphere * targetShakeAmount;

			camTransform.localPosition = Vector3.SmoothDamp (camTransform.localPosition, targetPos, ref shakeVelocity, shakeSpeed * Time.deltaTime);
		} 
		else 
		{
			camTransform.localPosition = Vector3.SmoothDamp (camTransform.localPosition, basePosition, ref shakeVelocity, shakeSpeed *  Time.deltaTime);
		}
	}

	/// <summary>
	/// Either overload restarts any shake in progress, replacing its remaining time and strength.
	/// </summary>
	public void StartShake()
	{
		startShake = true;

		time = shakeDuration;

		amountchange = shakeAmount;

		targetShakeAmount = shakeAmount;
	}

	public void StartShake(float duration , float amount)
	{
		startShake = true;

		time = duration;

		amountchange = amount;

		targetShakeAmount = amount;
	}

}
