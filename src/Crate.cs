/*
 * Breakable crate: hit subtracts the hit magnitude from life, shows a damaged sprite at half the
 * starting life and destroys the crate at zero. On collision it damages touching characters by
 * mass times contact speed. It also triggers an attached Explosion when the relative speed on x or
 * y exceeds explosiveSensivity.
 */
using UnityEngine;

public class Crate : GameEntity {
	float startLife;
	public float fireDamage;
	public	float life = 5;
	public int explosiveSensivity = 350;
	public string yop = "cratetest";
	
	public override void hit(float speedMagnitude, GameObject hitProjectile, bool fromFall){
		
		// startLife is captured on the first hit; with life 5, a hit of 3 leaves 2, which is at
		// most 2.5, so the damaged sprite is shown.
		if(startLife == 0)
		{
			startLife = life;
		}
		life -= speedMagnitude;
		
		if(life <= 0) {
			Destroy(this.gameObject);
		} else if(life <= startLife*(0.5f)) {
			tk2dSprite sprite = this.GetComponent<tk2dSprite>();
			int id = sprite.GetSpriteIdByName("pattern_caisse_abime");
			sprite.spriteId = id;
		}
	}
	
	public void FixedUpdate() {
	}
	
	private void OnCollisionEnter(Collision collision) {
		Character player = collision.gameObject.GetComponent<Character>();
		if (player != null) {
			foreach (ContactPoint contactPoint in collision.contacts) {
				// Relative velocity projected on the contact normal; damage is dealt once per
				// contact point, so several contacts in one collision hit the character several
				// times.
				float speed = Vector3.Dot(collision.relativeVelocity, contactPoint.normal);
				float force = rigidbody.mass * speed;
				if (force > 1) {
					player.hit(force, null, false);
				}
			}
		}
		if (Mathf.Abs(collision.relativeVelocity.x) > explosiveSensivity || Mathf.Abs(collision.relativeVelocity.y) > explosiveSensivity) {
			Explosion explosion = GetComponent<Explosion>();
			if (explosion != null) {
				GetComponent<Explosion>().Explode();
			}
		}
	}
}
