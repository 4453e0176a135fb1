using UnityEngine;
using System;		// For using the Enum type

// Projectile-specific data store in the structure that will
// hold all the projectiles levels (in PlayerData)


public class BrainProjo : BaseProjectile
{
    public override Type GetProjectileType()
    {
        return Type.Brain;
    }

    public GameObject minePrefab;

    // Instantiate la mine au bon endroit
    // fin du projectile
    private void SpawnMine()
    {
        Vector3 pos = transform.position;
        // Mine is placed one unit further along z so it sits behind the projectile.
        Instantiate(minePrefab, pos + Vector3.forward , Quaternion.identity);

        // Moved far off-screen instead of destroyed, so OnStopped can keep firing and spawn more
        // mines.
        transform.position = new Vector3(0.0f,-1000.0f,0.0f);
    }


    // Use this when the projectile stop moving
    private void OnStopped()
    {
        SpawnMine();
    }
}
