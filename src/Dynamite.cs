/*
 * Detonates the attached Explosion on a hard enough collision. Being hit, even by another blast,
 * only logs the speed.
 */
using UnityEngine;

public class Dynamite : GameEntity {
	public int sensivity = 350;
	public override void hit(float speedMagnitude, GameObject hitProjectile, bool fromFall)
	{
		Debug.Log("speedMagnitude : " + speedMagnitude); 
	}
	void OnCollisionEnter(Collision collision)
	{
		// Each axis is tested on its own, so a velocity of (300, 300) stays under the default 350.
		if(Mathf.Abs(collision.relativeVelocity.x) > sensivity || Mathf.Abs(collision.relativeVelocity.y) > sensivity)
		{	
			Explosion explosion = GetComponent<Explosion>();
			if(explosion != null){
				GetComponent<Explosion>().Explode();
			}
			
		}
	}
}
