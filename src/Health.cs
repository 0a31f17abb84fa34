/*
 * Keeps a networked object's health on the server and syncs it to clients through a hooked
 * SyncVar. The server resets health on enable, and TakeDamage lowers it, marking death at zero or
 * below. The hook updates the local player's health display and plays a hit effect when the value
 * drops.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Health : NetworkBehaviour, IDamageable
{
    
    [SerializeField]
    float startingHealth;

    public Transform Attacker
    {
        get { return attacker; }
        set { this.attacker = value; }
    }

    [SyncVar (hook = "OnHealthChange")] float currentHealth;
    PlayerScript player;
    public bool isDead = false;
    Transform attacker;

    // Use this for initialization
    void Start()
    {
        player = GetComponent<PlayerScript>();
    }

    [ServerCallback]
    void OnEnable()
    {
        if (!NetworkServer.active)
            return;
        currentHealth = startingHealth;
        isDead = false;
    }

    public bool TakeDamage(float amount)
    {
        if (!isServer)
            return false;
        if (isDead) return false;
        // Attacker must be set before damage arrives, since its name is read here.
        Debug.Log(attacker.name);
        currentHealth -= amount;
        Debug.Log(currentHealth);

        if (currentHealth <= 0)
        {
            isDead = true;
            Debug.Log(player.transform.name);
            player.deaths += 1;

            player.RpcDie();
        }
        // Only the killing call returns true, because later calls stop at the isDead check.
        return isDead;
    }

    
    void OnHealthChange(float value)
    {
        if (isLocalPlayer)
        {
            PlayerCanvas.canvas.SetHealth(value);
            // currentHealth still holds the old value, so a drop from 100 to 80 plays the effect
            // and a rise does not.
            if (value < currentHealth)
                PlayerDamageEffect();
        }
        currentHealth = value;
    }

    void PlayerDamageEffect()
    {
            Shaker.Instance.StartShake(0.1f, 2f);
            PlayerCanvas.canvas.PlayDamage(0);
    }

    float CalculateAngle(Vector3 fromVec, Vector3 toVec, Vector3 upVec)
    {
        float angle = Vector3.Angle(fromVec, toVec);
        Vector3 cross = Vector3.Cross(fromVec, toVec);
        // The sign of the cross product's dot with upVec makes the angle positive on one side and
        // negative on the other.
        angle *= Mathf.Sign(Vector3.Dot(cross, upVec));

        return angle;
    }
}
