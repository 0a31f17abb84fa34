/*
 * Drives the local player's shooting, reloading, camera kick and aim direction, and mirrors the
 * shots and head aim to other clients. Init must run first: it caches the components and creates
 * the aim pivot that Tick and the IK pass use every frame. Tick reads input only on the local
 * player; remote copies just turn their name label toward the local camera. Each frame the
 * shoulder pivot points at a spot ahead of the camera, and the IK pass sends that spot to the
 * server. The server stores it in a synced field that every copy's animator looks at. Shots
 * raycast from the camera, and damage, the kill feed and the hit effects then go through server
 * commands and client RPCs.
 */
using UnityEngine;
using UnityEngine.Networking;
using ControlFreak2;

public class PlayerFire : NetworkBehaviour {

    WeaponHandler wManager;
    PlayerScript playerScript;
    public Camera fpsCam;

    bool canShoot;
    Animator anim;
    ThirdPersonViewer tpsViewer;


    Transform shoulderTransform;
    GameObject aimPivot;

    [SerializeField]
    GameObject activeModel;
    /// <summary>
    /// Set on the server by CmdLookCommand and replicated to clients, where LookPos feeds it to the
    /// look-at IK.
    /// </summary>
    [SyncVar]
    Vector3 aimPos;
    Transform enemyCam;

    bool onTilt;
    float tiltTimer;
    /// <summary>
    /// Camera angles captured when a tilt starts; the animated offset is added on top of them.
    /// </summary>
    Vector3 baseTilt;
    Vector3 offSetTilt;

    [SerializeField]
    LayerMask ignoneShoot;


    public void Init()
    {
        wManager = GetComponent<WeaponHandler>();
        tpsViewer = GetComponent<ThirdPersonViewer>();
        playerScript = GetComponent<PlayerScript>();
        anim = GetComponent<Animator>();
        // Every layer bit is set except bit 11, so raycasts pass through colliders on layer 11.
        ignoneShoot = ~(1 << 11);

        // Needs anim from above; the aimPivot it creates is read every frame by UpdateShoulder and
        // ChangePos.
        SetupShoulder();
    }

    public void Tick()
    {
        if (!isLocalPlayer)
        {
            // The tagged camera is looked up once and then cached.
            if (enemyCam == null)
            {
                enemyCam = GameObject.FindGameObjectWithTag(Statics.playerCam).transform;
            }
            playerScript.BillBoardPlayerName(enemyCam.transform.position);
            return;
        }            

        WeaponTilt();
        playerScript.ShowLatency();

        if (wManager.currentWeapon != null)
        {

            // Semi-auto weapons fire once per press; auto weapons fire on every frame the button
            // is held while canFire is true.
            if (CF2Input.GetButtonDown("Fire1") && wManager.currentWeapon.canFire && !wManager.currentWeapon.auto)
            {
                Shoot();
            }
            if (CF2Input.GetButton("Fire1") && wManager.currentWeapon.canFire & wManager.currentWeapon.auto)
            {
                Shoot();
            }
            // A reload starts only when the magazine is not full and the weapon is not
            // interacting.
            if (CF2Input.GetButtonDown("Reload") && wManager.currentWeapon.currentBullets < wManager.currentWeapon.bulletsPerMagezine && !wManager.currentWeapon.interacting)
            {
                Reload();
            }

            PlayerCanvas.canvas.SetCrosHair(!wManager.currentWeapon.aiming);
        }


        UpdateShoulder();
    }

    private void OnAnimatorIK()
    {
        // ChangePos sends only from the local player, while LookPos applies the synced aimPos on
        // every copy.
        ChangePos();
        LookPos();
    }


    private void SetupShoulder()
    {
        aimPivot = new GameObject("AimPivot");
        shoulderTransform = anim.GetBoneTransform(HumanBodyBones.RightShoulder).transform;
        aimPivot.transform.parent = activeModel.transform;
    }


    private void UpdateShoulder()
    {
        // The pivot sits on the shoulder bone but faces a point 10 units ahead of the camera; a
        // camera at the origin facing +z gives the target (0,0,10).
        aimPivot.transform.position = shoulderTransform.position;
        Vector3 pos = fpsCam.transform.position + fpsCam.transform.forward * 10;

        Vector3 dir = pos - aimPivot.transform.position;
        Quaternion dirQuaternion = Quaternion.LookRotation(dir);
        aimPivot.transform.rotation = dirQuaternion;
    }


    void LookPos()
    {

        // Body, head and eyes weights are 1, and the clamp weight is 0.
        anim.SetLookAtWeight(1, 1, 1, 0);
        anim.SetLookAtPosition(aimPos);
    }


    #region Look Commands

    [Command]
    public void CmdLookCommand(Vector3 pos)
    {
        aimPos = pos;
        // A zero position is replaced with transform.forward * 10.
        if (pos == Vector3.zero)
        {
            aimPos = transform.forward * 10;
        }
    }

    [ClientCallback]
    void ChangePos()
    {
        if (isLocalPlayer)
        {
            Vector3 pos = aimPivot.transform.position + aimPivot.transform.forward * 10;
            CmdLookCommand(pos);
        }
    }


    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(aimPos, 1);
    }

    #endregion Look Commands

    #region Weapons Related

    #region Reloads
    void Reload()
    {
        wManager.currentWeapon.ReloadWeapon();
        CmdNetworkReload();
    }

    [Command]
    void CmdNetworkReload()
    {
        wManager.tpsViewr.RpcReloadWeapon();
    }
    #endregion Reloads

    #region Shooting
    [Client]
    void Shoot()
    {
        // An empty magazine triggers a reload in place of a shot.
        if (wManager.currentWeapon.currentBullets <= 0)
        {
            Reload();
            return;
        }


        wManager.currentWeapon.PlayEffectsLocal();

        StartTilt();

        float currentAcurracy = wManager.currentWeapon.acuraccyReduction;

        if (wManager.currentWeapon.aiming)
        {
            // Aiming halves the spread, so a reduction of 20 becomes 10.
            currentAcurracy /= 2f;
        }
        // The screen centre in pixels, e.g. (960,540,0) at 1920x1080; the random offset then moves
        // the ray point up to currentAcurracy pixels from it.
        Vector3 randomSpread = new Vector3(Screen.width / 2, Screen.height / 2, 0);

        randomSpread = randomSpread + Random.insideUnitSphere * currentAcurracy;
        
        //Fire 
        Ray ray = fpsCam.ScreenPointToRay(randomSpread);

        RaycastHit hit;
        bool hitTarget = Physics.Raycast(ray, out hit, wManager.currentWeapon.range,ignoneShoot);


        //particles on shoot
        int hitType = 0;

        Debug.DrawRay(randomSpread, fpsCam.transform.forward * wManager.currentWeapon.range, Color.red);

        //Enemy Stuff
        if (hitTarget)
        {
            
            // Damage is applied on the server by collider name; the local hit marker shows only if
            // the target has a Health that is not dead.
            if (hit.collider.CompareTag(Statics.player))
            {
                CmdShootCommand(hit.collider.name, wManager.currentWeapon.gunPower);
               
                // weapon Damage
                Health health = hit.collider.GetComponent<Health>();
                
                if(health != null)
                {
                    if(health.isDead == false)
                    {
                        PlayerCanvas.canvas.WriteHit("<color=red>Hit</color>", 0.1f);
                    }
                   
                }
                
              
            }
            // hitType becomes the index of the first listed physics material that matches the
            // collider, or stays 0 if none matches.
            for (int i = 0; i < EffectsManager.Instance.bulletImpactEffects.Length; i++)
            {
                if (hit.collider.sharedMaterial == EffectsManager.Instance.materials.phMatreials[i])
                {
                    hitType = i;
                    break;
                }
            }
        }
        // Sent on a miss too, so every client plays the firing effect; no impact effect plays when
        // hit is false.
        CmdOnShootHit(hitTarget, hit.point, hitType);
        if (isLocalPlayer)
        {
            PlayerCanvas.canvas.WriteBulletCount(wManager.currentWeapon.currentBullets, wManager.currentWeapon.bulletsLeft);
        }

    }

    [Command]
    void CmdShootCommand(string name, float damageAmount)
    {
        Debug.Log("ShotCommand");
        // Runs on the server; the attacker is set before TakeDamage, and a true result counts as a
        // kill.
        PlayerScript ps = GameManager.Get_Player(name);
        ps.GetComponent<IDamageable>().Attacker = playerScript.transform;
        bool killLog = ps.GetComponent<IDamageable>().TakeDamage(damageAmount);
        if (killLog)
        {
            playerScript.kills++;
            string txt = "<color=yellow>" + playerScript.playerName + " </color> Killed <color=red>" + ps.playerName + "</color>";
            RpcKillFeed(txt);
        }
    }

    [ClientRpc]
    void RpcKillFeed(string txt)
    {
        PlayerCanvas.canvas.WriteLog(txt, 4);
    }

    #endregion Shooting

    #region Effects
    [Command]
    void CmdOnShootHit(bool hit, Vector3 hitpos, int materialType)
    {
        RpcPlayEffects(hit, hitpos, materialType);
    }

    [ClientRpc]
    void RpcPlayEffects(bool hit, Vector3 pos, int matType)
    {
        // Runs on every client, including the shooter.
        tpsViewer.FireWeapon();
        if (hit == true)
        {
            EffectsManager.Instance.PlayEffect(ref EffectsManager.Instance.bulletImpactEffects[matType], pos);
        }
    }
    #endregion Effects

    #region Tilt
    public void StartTilt()
    {
        // A tilt already in progress restarts from the current camera angles.
        if (onTilt)
        {
            onTilt = false;
        }

        if (!onTilt)
        {
            baseTilt = fpsCam.transform.localEulerAngles;
            tiltTimer = 0;
            onTilt = true;
        }
    }

    void WeaponTilt()
    {
        if (onTilt)
        {
            // The timer runs 0 to 1 at three times real time, so a tilt lasts about a third of a
            // second; the curve value is scaled to degrees around x.
            tiltTimer += Time.deltaTime * 3;

            if (tiltTimer > 1)
            {
                onTilt = false;
                tiltTimer = 0;
            }

            offSetTilt = Vector3.right * 30 * wManager.currentWeapon.shootTilt.Evaluate(tiltTimer);
            fpsCam.transform.localEulerAngles = baseTilt + offSetTilt;
        }
    }
    #endregion

    #endregion Weapons Related
}
