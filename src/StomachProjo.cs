using UnityEngine;

/// <summary>
/// Releases a contamination cloud where it first touches anything.
/// </summary>
public class StomachProjo : BaseProjectile {

    public GameObject cloudPrefab;
    public Vector2 cloudSize = new Vector2(1, 1);

    void OnTouchAnything(Collision collision) {
        GameObject cloud = (GameObject)Object.Instantiate(cloudPrefab, transform.position, Quaternion.identity);
        cloud.transform.localScale = new Vector3(cloudSize.x, cloudSize.y, 1);
        // The cloud is linked back to this projectile, which must stay alive for that link, so it
        // is moved away rather than destroyed.
        cloud.GetComponent<ContaminationCloud>().parentProjectile = this;

        transform.position = new Vector3(0, -1000, 0); // We don't destroy the game object. We must keep the gameObject.destroy() event catchable for the projectiles.
    }

    public override BaseProjectile.Type GetProjectileType() {
        return BaseProjectile.Type.Stomach;
    }
}
