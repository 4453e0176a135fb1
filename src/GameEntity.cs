/*
 * Savable base for anything that takes hits. Explosion calls hit with a null projectile.
 */
using UnityEngine;

public abstract class GameEntity : SavableObject {

	public abstract void hit(float speedMagnitude, GameObject hitProjectile, bool fromFall);
	
}
