/*
 * Always-burnable oil patch. Each fire-damage call subtracts the frame time from lifeTime and
 * destroys the patch at zero. Hits do nothing.
 */
using UnityEngine;

public class OilZone : BurnableObject {
	
	public float lifeTime;
	
	public override void Initialisation()
	{
		canBurn = true;
	}
	
	public override void ApplyFireDamage ()
	{
		lifeTime -= Time.deltaTime;
		if(lifeTime <= 0)
		{
			Destroy(gameObject);
		}
	}
	
	public override void hit (float speedMagnitude, GameObject hitProjectile, bool fromFall)
	{
	}
}
