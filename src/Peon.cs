/*
 * Basic enemy: when bitten, it lets the zombie attack and becomes APPROACHED, playing Approach if
 * it faces the zombie and Idle otherwise.
 */
using UnityEngine;

public class Peon : Ennemy {
	public Peon() : base() {
		this.idleAnimations = new string[] { "Blink", "Wait01", "Wait02" };
	}
	
	public override void handleAttack(Zombie zombie) {
		zombie.Attack(this);
		state = State.APPROACHED;
		// True when the zombie is on the side the peon faces, for example zombie to the right
		// while facing right.
		if ((zombie.transform.position.x > transform.position.x) == (direction == Direction.RIGHT)) {
			anim.Play("Approach");
		}
		else {
			anim.Play("Idle");
		}
	}
}
