/*
 * Enemy that revives zombies. While idle, walking or attacking, it marks the first zombie within
 * shootRange as REVIVED and targets it for conversion. When the Attack clip ends, the target's
 * Revive replaces it with a revived enemy, and the priest returns to walking or idle.
 */
using UnityEngine;

public class Priest : Ennemy {
	public float shootRange = 50;
	private bool wasWalking;
	private Zombie revivedZombie;
	
	public Priest() : base() {
		this.idleAnimations = new string[] { "Blink", "Wait" };
	}
	
	protected override void DoUpdate() {
		base.DoUpdate();
		
		// Kept through the attack, so the attack ends the way it began.
		if (state != Character.State.ATTACK) this.wasWalking = state == Character.State.WALK;

		if (state == Character.State.IDLE || state == Character.State.WALK || state == Character.State.ATTACK) {
			Zombie[] zombies = GameManager.GetAllZombiesArray();
			foreach (Zombie zombie in zombies) {
				float distance = Vector3.Distance(transform.position, zombie.transform.position);
				if(distance < shootRange) {
					// The zombie is marked at once, before the attack clip finishes and Revive
					// runs.
					zombie.state = Character.State.REVIVED;
					Convert (zombie);
					return;
				}
			}
		
		}
	}
	
	private void AttackFinishedDelegate(tk2dAnimatedSprite sprite, int clipId) {
		this.revivedZombie.Revive();
		if(this.wasWalking)state = State.WALK;
		else state = State.IDLE;
	}
	
	private void Convert(Zombie zombie) {
		LookTowards(zombie.transform.position);
		// The first stored target is kept; a zombie found while one is pending is marked REVIVED
		// but not stored.
		if(this.revivedZombie == null)this.revivedZombie = zombie;
		if (state != State.ATTACK) {
		state = State.ATTACK;
			// The delegate is cleared before stopping and set only after Play, so only the Attack
			// clip's end reaches AttackFinishedDelegate.
			anim.animationCompleteDelegate = null;
			anim.Stop();
			anim.Play("Attack");
			anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.AttackFinishedDelegate);
		}
	}
	
	public override void handleAttack(Zombie zombie) {
		// Only a revived priest can be attacked by a zombie.
		if (isRevived) {		
			zombie.Attack(this);
		}
	}
}
