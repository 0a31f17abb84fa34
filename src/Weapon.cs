/*
 * Base first-person gun that HandGun, MachineGun, Sniper and EmptyHand extend. Awake caches the
 * animator and audio source on the gun and the camera, sway and WeaponHandler above it; Start
 * records the rest position, initializes sway and fills the magazine from the reserve. Subclasses
 * call Tick from Update to advance the fire timer and the aim, and LateUpdate drives sway. A shot
 * is PlayEffectsLocal, which spends a bullet and widens spread, plus ShootRaycast, which uses that
 * spread. Reloads run as a coroutine that sets interacting, which blocks firing and aiming until
 * the magazine refills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon : MonoBehaviour {

    //=========================================================================================
    [Header("--------Gun Properties--------")]

    public Sprite gunIcon;
    public string gunID;
    public WeaponType type;
    public bool hasWeapon;
    /// <summary>
    /// Rounds in the magazine; bulletsLeft is the reserve that reloads draw from.
    /// </summary>
    public int currentBullets;
    public int bulletsPerMagezine;
    public int bulletsLeft;   
    public Vector3 aimingPosition;
    public bool debugAim;
    public float gunPower = 10;
    public float range;    
    public bool aiming;
    public bool auto;
    /// <summary>
    /// Cap on the reserve, enforced only by AddAmmo.
    /// </summary>
    public int maxBullets = 50;
    /// <summary>
    /// Spread added per shot; with 2, three quick shots raise the spread from 0 to 6.
    /// </summary>
    public float acuraccyAddition = 2;
    public float reloadTime = 2;
    /// <summary>
    /// Minimum seconds between shots: with 0.5, a shot at time 0 allows the next one after 0.5.
    /// </summary>
    public float fireRate = 0.5f;
    public float aimSpeed = 8;
    public float aimFov = 50;
    public float normalFov = 60;
    public bool shootable = true;

    public ParticleSystem muzzleFlash;

    /// <summary>
    /// Recomputed every Tick; callers read it to decide whether to shoot.
    /// </summary>
    [HideInInspector]
    public bool canFire;
    public AnimationCurve shootTilt;

    [Space]
    [Header("--------Gun Sounds--------")]
    public AudioClip fireSound;
    public AudioClip drawSound;
    public AudioClip clipOut;
    public AudioClip clipIn;
    public AudioClip slideBack;   

    [Space]
    [Header("----------This Gun Setup-----------")]
    float fireTimer;

    protected WeaponSway sway;    

    WeaponHandler wManager;
    Animator anim;
    AudioSource audioS;
    Camera fpsController;

    /// <summary>
    /// True during a reload; it blocks firing and aiming and drops the sniper scope.
    /// </summary>
    public bool interacting;
    /// <summary>
    /// Spread in screen pixels; it grows with each shot and resets to 0 after a second without
    /// firing.
    /// </summary>
    [HideInInspector]
    public float acuraccyReduction;
    Vector3 normalPosition;

    /// <summary>
    /// Aim toggle that each Fire2 press flips, rather than a held state.
    /// </summary>
    bool aimInput;
    bool reloadInput;

    //=========================================================================================
    private void Awake()
    {
        InitReference();
    }

    //=========================================================================================
    public virtual void Start()
    {

        InitWeapon();
    }

    //=========================================================================================
    private void OnEnable()
    {
        // Each time the gun is enabled it plays the draw sound, and an empty magazine starts a
        // reload.
        PlaySound(drawSound);

        if (currentBullets <= 0)
        {
            ReloadWeapon();
        }

    }

    //=========================================================================================
    private void OnDisable()
    {
        // Deactivating the gun's object mid-reload stops the coroutine before it clears
        // interacting; clearing it here keeps the gun usable when it is enabled again.
        interacting = false;
    }

    //=========================================================================================
    void InitReference()
    {
        // The camera, sway and handler come from parents, so the gun must sit under them; a
        // missing WeaponSway makes Start throw at sway.Init.
        anim = GetComponent<Animator>();
        audioS = GetComponent<AudioSource>();
        fpsController = GetComponentInParent<Camera>();
        sway = GetComponentInParent<WeaponSway>();
        wManager = GetComponentInParent<WeaponHandler>();
    }

    //=========================================================================================
    void InitWeapon()
    {
        normalPosition = transform.localPosition;
        PlaySound(drawSound);
        sway.Init();        
        // Fills the magazine from the reserve at start: a 30-round magazine with 0 loaded and 50
        // in reserve ends at 30 and 20.
        SetupAmmunition();
    }

    //=========================================================================================
    protected void Tick()
    {
        HandleFiring();
        AimDownSight();
    }

    //=========================================================================================
    private void LateUpdate()
    {
        sway.Tick();
    }

    //=========================================================================================
    void HandleFiring()
    {             

        // Counts time since the last shot; PlayEffectsLocal resets it to 0.
        fireTimer += Time.deltaTime;

        if (fireTimer > 1)
        {
            acuraccyReduction = 0;
        }

        // Shooting stays blocked while reloading or when shootable is false, whatever the timer
        // reads.
        canFire = fireTimer > fireRate && !interacting && shootable;
    }

    //=========================================================================================
    void AimDownSight () 
    {

        // GetButtonDown is true for one frame per press, so each press toggles once.
        if (ControlFreak2.CF2Input.GetButtonDown("Fire2"))
        {
            aimInput = !aimInput;
        }

        // Reads as (aimInput and not interacting) or debugAim, so debugAim keeps aiming even
        // during a reload.
        if(aimInput && !interacting || debugAim)
        {
            aiming = true;            
            // Moves a fixed fraction of the remaining gap each frame; at 60 fps with aimSpeed 8
            // that is about 13%, an easing approach.
            transform.localPosition = Vector3.Lerp(transform.localPosition,aimingPosition, Time.deltaTime * aimSpeed);
            fpsController.fieldOfView = Mathf.Lerp(fpsController.fieldOfView,aimFov,Time.deltaTime * aimSpeed);
            
        }
        else
        {
            aiming = false;           
            transform.localPosition = Vector3.Lerp(transform.localPosition, normalPosition, Time.deltaTime * aimSpeed);
            fpsController.fieldOfView = Mathf.Lerp(fpsController.fieldOfView,normalFov,Time.deltaTime * aimSpeed);    
        }
    }

    //=========================================================================================
    public void PlayEffectsLocal()
    {
        // An empty magazine triggers a reload instead of a shot, and no bullet is spent.
        if (currentBullets <= 0)
        {            
            ReloadWeapon();
            return;
        }
        
        Shaker.Instance.StartShake ();
        
        //Play Audio
        PlaySound(fireSound);

        //Play Visual Effects
        if (muzzleFlash.isPlaying) 
        {
            muzzleFlash.Stop ();
        }
        muzzleFlash.Play ();
        
        //Play Anim
        anim.CrossFadeInFixedTime("fire", 0);
        
        //Player Shoot
        currentBullets--;

        acuraccyReduction += acuraccyAddition;
        // Zeroing the timer makes canFire false until fireRate has passed again.
        fireTimer = 0;
    }

    //=========================================================================================
    public void ShootRaycast(ref bool didHit,ref Vector3 hitPos, ref bool killShot)
    {       
        //Shooting from camera
        float acuracy = acuraccyReduction;

        if (aiming)
        {
            // Aiming halves the spread, so 6 becomes 3.
            acuracy /= 2;
        }

        Vector3 rayOrigin = new Vector3(Screen.width / 2, Screen.height / 2, 0); //Center of screen
        // Offsets the screen centre by up to the spread in pixels, in a random direction.
        rayOrigin += Random.insideUnitSphere * acuracy;
        // The ray is cast from Camera.main, not from the cached parent camera.
        Ray ray = Camera.main.ScreenPointToRay(rayOrigin);

        RaycastHit hit;
        
        // didHit and hitPos are written only on a hit, so callers must set them beforehand.
        if (Physics.Raycast(ray, out hit, range))
        {
            didHit = true;
            hitPos = hit.point;               
           
            Debug.DrawLine(transform.position, hit.point, Color.red, 0.2f);
            IDamageable dmg = hit.collider.GetComponent<IDamageable>();
            if (dmg != null)
            {
            }
        }
    }

    //=========================================================================================

    public void ReloadWeapon()
    {
        // With no reserve nothing happens, and an empty gun stays empty.
        if (bulletsLeft <= 0)
        {
            return;
        }

        // Stopping first restarts the wait instead of stacking reloads; it also ends any other
        // coroutine on this component, such as a sniper's pending scope.
        StopAllCoroutines();
        StartCoroutine(Reload());
    }

    //=========================================================================================
    IEnumerator Reload()
    {
        // The animation plays only when rounds can go in; a full magazine still waits out
        // reloadTime.
        if (bulletsLeft > 0 && currentBullets < bulletsPerMagezine)
        {
            anim.SetTrigger("reload");
        }

        interacting = true;

        yield return new WaitForSeconds(reloadTime);

        SetupAmmunition();         
        interacting = false;
        // Notifies the parent handler after the ammo counts change.
        wManager.UpdateGunData();
    }

    //=========================================================================================
    public void ClipOut()
    {
        PlaySound(clipOut);
    }

    //=========================================================================================
    public void ClipIn()
    {
        PlaySound(clipIn);
    }

    //=========================================================================================
    public void SlideBack()
    {
        PlaySound(slideBack);
    }

    //=========================================================================================
    void SetupAmmunition()
    {        
        int bulletsToFillClip = bulletsPerMagezine - currentBullets;

        // Takes what is needed or whatever remains: a 30-round magazine with 12 loaded and 10 in
        // reserve ends at 22 and 0; with 50 in reserve it ends at 30 and 32.
        int bulletsToDeduct = (bulletsLeft >= bulletsToFillClip) ? bulletsToFillClip : bulletsLeft;

        bulletsLeft -= bulletsToDeduct;
        currentBullets += bulletsToDeduct;
   
    }

    //=========================================================================================
    public void AddAmmo(int count)
    {
        // Adds one round at a time up to maxBullets and drops the rest: 40 held, a cap of 50 and
        // 30 added leave 50.
        for (int i = 0; i < count; i++)
        {
            if (bulletsLeft >= maxBullets)
                break;

            bulletsLeft += 1;
        }             

        // Picking up ammo with an empty magazine starts a reload.
        if (currentBullets <= 0)
        {
            ReloadWeapon();
        }
    }
    
    //=========================================================================================
    void PlaySound (AudioClip audio) 
    {
        // Each gun has one AudioSource, so each new sound cuts off the previous one.
        audioS.clip = audio;
        audioS.Play();
    }

    //=========================================================================================

}
