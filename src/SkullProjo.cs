/*
 * Damages entities it strikes in proportion to how squarely it hits.
 */
using UnityEngine;

public class SkullProjo : BaseProjectile
{
	void OnTouchEntity(EntityCollision entityCollision) 
	{
		GameEntity entity = entityCollision.entity;

		Vector3 vel = entityCollision.collision.relativeVelocity;
		vel.Normalize();

		foreach(ContactPoint contact in entityCollision.collision.contacts) 
		{
			Debug.DrawRay(contact.point, 100.0f*contact.normal, Color.red);
			
			// A head-on contact gives 1, which is full hitModifier damage. Each contact hits
			// separately.
			float f = Vector3.Dot(contact.normal, vel);
			if (f > 0f)
			{
				entity.hit(f * hitModifier, gameObject, false);
			}
		}
	}

    public override BaseProjectile.Type GetProjectileType() {
        return BaseProjectile.Type.Skull;
    }
}
