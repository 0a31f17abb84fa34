/*
 * Respawner that, on the server, places a networked copy of a prefab at this spot, one copy at a
 * time. OnStartServer arms it so the first tick, one second in, spawns a copy. Later ticks, every
 * twenty seconds, only note when the copy is gone, and the tick after that spawns a new one.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NewtworkSpawnPickup : NetworkBehaviour 
{
    //=========================================================================================
    public GameObject spawnObject;
    public int spawnCount;


    bool picked = false;
    GameObject spawnedObject;

    //=========================================================================================
    public override void OnStartServer()
    {
        picked = true;
        InvokeRepeating("SpawnWeapon", 1, 20);
    }

    //=========================================================================================
    void SpawnWeapon()
    {

        if (!picked)
        {
            // Unity's null check is true once the spawned object is destroyed, so a copy taken at
            // 30s is noticed on the 41s tick and replaced at 61s.
            picked = spawnedObject == null;
            return;
        }

        GameObject pickObject = Instantiate(spawnObject, transform.position, Quaternion.identity);
        NetworkServer.Spawn(pickObject);
        spawnedObject = pickObject;

        picked = false;
    }

    //=========================================================================================
}
