using UnityEngine;

public class ThoraxProjo : BaseProjectile {
    public GameObject cagePrefab;

    private void SpawnCage() {
        // The cage is spawned at the bottom of the collider so it sits on the ground, at z 0.
        Vector3 cagePos = new Vector3(transform.position.x, collider.bounds.min.y, 0);
        Object.Instantiate(cagePrefab, cagePos, Quaternion.identity);
        transform.position = new Vector3(0, -1000, 0); // We don't destroy the game object. We must keep the gameObject.destroy() event catchable for the projectiles.
    }

    void OnStopped()
    {
        SpawnCage();
    }

    public override BaseProjectile.Type GetProjectileType() {
        return BaseProjectile.Type.Thorax;
    }
}
