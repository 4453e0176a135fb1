/*
 * Zombie made from a Lady, holding her affinity and the Sheriff it is paired with, which is why
 * that sheriff never shoots it. Revive spawns the Lady prefab as REVIVED with the same affinity,
 * lowers the infection count, and dies and is destroyed. Unlike the base Revive, it sets no
 * infection type and plays no sound.
 */
using UnityEngine;

public class ZombieLady : Zombie {
	public Sheriff belovedSheriff {get; set;}
	public CharacterAffinity affinity;
	
	protected override void DoUpdate () {
		base.DoUpdate();
	}
	
	public override void Revive() {
		if(!this.isRevived)
		{
			this.isRevived = true;
			Vector3 pos = transform.position;
			
			
			GameObject newEnnemyObject = (GameObject)Instantiate(revivedPrefab, pos, transform.rotation);
			Lady newEnnemy = newEnnemyObject.GetComponent<Lady>();
			newEnnemy.direction = direction;
			newEnnemy.transform.localScale = transform.localScale;
			
			CharacterController controller = newEnnemy.GetComponent<CharacterController>();
			controller.Move(Vector3.zero);
			newEnnemy.state = State.REVIVED;
			newEnnemy.isRevived = true;
			newEnnemy.affinity = this.affinity;
			
			ScoringManager.DecrementInfectionQuantity(this);
			
			this.Die();
			
			Destroy(gameObject);
		}
	}
}
