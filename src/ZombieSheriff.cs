/*
 * Zombie made from a Sheriff, carrying its affinity. Revive spawns the revivedPrefab as a REVIVED
 * Sheriff with the same affinity and removes its "Sphere" and "Sphere2" children. It then lowers
 * the infection count, dies and is destroyed. Unlike the base Revive, it plays no sound and sets
 * no infection type.
 */
using UnityEngine;

public class ZombieSheriff : Zombie {
	public CharacterAffinity affinity;
	
	public override void Revive() {
		if(!this.isRevived) {
			this.isRevived = true;
			Vector3 pos = transform.position;
			
			
			GameObject newEnnemyObject = (GameObject)Instantiate(revivedPrefab, pos, transform.rotation);
			Sheriff newEnnemy = newEnnemyObject.GetComponent<Sheriff>();
			newEnnemy.direction = direction;
			newEnnemy.transform.localScale = transform.localScale;
			
			CharacterController controller = newEnnemy.GetComponent<CharacterController>();
			controller.Move(Vector3.zero);
			newEnnemy.state = State.REVIVED;
			newEnnemy.isRevived = true;
			newEnnemy.affinity = this.affinity;
			Destroy(newEnnemy.transform.FindChild("Sphere").gameObject);
			Destroy(newEnnemy.transform.FindChild("Sphere2").gameObject);
			
			ScoringManager.DecrementInfectionQuantity(this);
			
			this.Die();
			
			Destroy(gameObject);
		}
	}
}
