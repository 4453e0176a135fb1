/*
 * Peon variant with an affinity, shown by a child "AffinityAnimation" sprite that plays the clip
 * named after the affinity on every update. Its contaminate spawns a ZombieLady and hands over the
 * affinity sprite and value. It also pairs the zombie with the first Sheriff of the same affinity,
 * so each holds a reference to the other.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Lady : Peon {
	public CharacterAffinity affinity;
	private tk2dAnimatedSprite AffinityAnim;
	
	public Lady() : base() {
		// Replaces the idle clips set by the Peon constructor, which runs first.
		this.idleAnimations = new string[] { "Blink", "Wait" };
	}
	
	protected override void Start () {	
		base.Start();
		this.AffinityAnim = transform.FindChild("AffinityAnimation").GetComponent<tk2dAnimatedSprite>();
	}
	
	protected override void Update() {
		base.Update();
		this.AffinityAnim.Play (this.affinity.ToString());
	}
	
	public override void contaminate() {
		if (!alreadyContamined) {
			alreadyContamined = true;
			GameObject newZombieObject = (GameObject)Instantiate(zombiePrefab, transform.position, transform.rotation);
			ZombieLady newZombie = newZombieObject.GetComponent<ZombieLady>();
			if (state != Character.State.REVIVED) {
				newZombie.infectionType = this.infectionType;
			}
			newZombie.state = State.WALK;
			newZombie.direction = direction;
			newZombie.transform.localScale = transform.localScale;
			
			ScoringManager.IncrementInfectionQuantity(this);
			
			Sheriff[] sheriffs = (Sheriff[])FindSceneObjectsOfType(typeof(Sheriff));
			
			// Reparenting keeps the affinity sprite alive after this Lady is destroyed.
			this.AffinityAnim.transform.parent = newZombie.transform;
			newZombie.affinity = this.affinity;
			int iterator = 0;
			// The index advances only past sheriffs that don't match; a match sets belovedSheriff
			// and ends the loop. With no match, the loop stops after all sheriffs have been
			// checked.
			while (newZombie.belovedSheriff == null && iterator < sheriffs.Length) {
				if (sheriffs[iterator].affinity == this.affinity) {
					newZombie.belovedSheriff = sheriffs[iterator];
					newZombie.belovedSheriff.belovedZombie = newZombie;
				} else {
					iterator++;
				}	
			}
			
			setInfectionFeedback(newZombieObject);
			
			Destroy(gameObject);
		}
	}
	
	public override void handleAttack(Zombie zombie) {
		zombie.Attack(this);
		anim.Play("Idle");
	}
}
