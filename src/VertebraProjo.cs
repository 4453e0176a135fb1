using UnityEngine;

public class VertebraProjo : BaseProjectile {

    public GameObject spinePrefab;

    private void SpawnSpine() {
        // The spine is placed at the bottom of the collider and z 0, so it rests on the ground
        // where the projectile stopped.
        Vector3 spinePos = new Vector3(transform.position.x, collider.bounds.min.y, 0);
        Object.Instantiate(spinePrefab, spinePos, Quaternion.identity);
        transform.position = new Vector3(0, -1000, 0); // We don't destroy the game object. We must keep the gameObject.destroy() event catchable for the projectiles.
    }

    void OnStopped() 
	{
        SpawnSpine();
    }    

    public override BaseProjectile.Type GetProjectileType() {
        return BaseProjectile.Type.Vertebra;
    }
}
