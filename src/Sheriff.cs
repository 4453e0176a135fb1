/*
 * Enemy that shoots. While idle or walking, it kills the first zombie in shootRange other than its
 * beloved zombie. Failing that, it shoots a launched projectile within shootRange: it clears the
 * projectile's feedback, returns the camera to the gamefield, resets combo and rebound, and moves
 * the projectile to y -1000. Shooting plays the Attack clip and gun sound, and the clip's end
 * restores walking or idle. contaminate spawns a ZombieSheriff carrying the affinity.
 */
using UnityEngine;

public class Sheriff : Ennemy {
	public CharacterAffinity affinity;
	
	public float shootRange = 200;
	private tk2dAnimatedSprite AffinityAnim;
	
	private bool wasWalking;
	
	/// <summary>
	/// Set by Lady.contaminate when a Lady of the same affinity becomes a zombie; that zombie is
	/// never shot by this sheriff.
	/// </summary>
	public Zombie belovedZombie {get; set;}
	private GameObject shootTarget;
	
	public Sheriff() : base() {
		this.idleAnimations = new string[] { "Blink", "Wait" };
	}
	
	protected override void Start () {
		base.Start();
		
		AffinityAnim = transform.FindChild("AffinityAnimation").GetComponent<tk2dAnimatedSprite>();
		AffinityAnim.Play(affinity.ToString());
	}
	
	protected override void DoUpdate() {
		base.DoUpdate();
		
		// Kept through the attack, so the attack ends the way it began.
		if (state != Character.State.ATTACK) wasWalking = state == Character.State.WALK;
		
		if (state == Character.State.IDLE || state == Character.State.WALK) {
			Zombie[] zombies = GameManager.GetAllZombiesArray();
			
			foreach (Zombie zombie in zombies) {
				float distance = Vector3.Distance(transform.position, zombie.transform.position);
				// Zombies already dying are skipped, so each is shot once; the first one in range
				// wins, and others wait for a later frame.
				if(distance < shootRange && zombie != belovedZombie && zombie != null && zombie.state != Character.State.DIYING) {
					zombie.Die();
					Shoot(zombie.gameObject);
					return;			
				}
			}
			
			// Checked only in frames where no zombie was shot.
			BaseProjectile projectile = GameManager.GetLaunchedProjectile();
			if(projectile != null) {
				float dist = Vector3.Distance(transform.position, projectile.transform.position); 
				if(dist < shootRange) {
					Shoot(projectile.gameObject);
					projectile.removeInfectedFeedback();
					GameManager.GetCameraManager().ShowGamefield();
					ScoringManager.ResetCombo();
					ScoringManager.ResetRebound();
					// The projectile is moved far below the level rather than destroyed.
					projectile.transform.position = new Vector3(0,-1000,0);
					return;
				}
			}
		}
	}
	
	private void AttackFinishedDelegate(tk2dAnimatedSprite sprite, int clipId) {
		if (wasWalking) {
			anim.Play("Walk");
			state = Character.State.WALK;
		}
		else {
			anim.Play("Idle");
			state = Character.State.IDLE;
		}
	}
	
	private void Shoot(GameObject target) {
		LookTowards(target.transform.position);
		// Feedback is set on every call, but the clip and sound start only when not already
		// attacking.
		setAttackFeedback(target);
		if (state != Character.State.ATTACK) {
			state = Character.State.ATTACK;
			anim.animationCompleteDelegate = null;
			anim.Stop();
			anim.Play("Attack");
			anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.AttackFinishedDelegate);
			
			SoundManager sm = GameManager.GetSoundManager();
			if(sm)
				sm.playSound(soundsType.sheriffGun, this.audio);
		}
	}
	
	public override void handleAttack(Zombie zombie) {
		zombie.Attack(this);
		if(state != State.REVIVED)
			infectionType = Character.InfectionType.ATTACK;
		anim.Play("Idle");
	}
	
	public override void contaminate() {
		if (!alreadyContamined) {
			alreadyContamined = true;
			GameObject newZombieObject = (GameObject)Instantiate(zombiePrefab, transform.position, transform.rotation);
			ZombieSheriff newZombie = newZombieObject.GetComponent<ZombieSheriff>();
			if (state != Character.State.REVIVED) {
				newZombie.infectionType = this.infectionType;
			}
			newZombie.state = State.WALK;
			newZombie.direction = direction;
			newZombie.transform.localScale = transform.localScale;
			
			ScoringManager.IncrementInfectionQuantity(this);
			
			setInfectionFeedback(newZombieObject);
			
			// Moves the affinity sprite onto the zombie so it outlives this sheriff.
			this.AffinityAnim.transform.parent = newZombie.transform;
			newZombie.affinity = this.affinity;
			
			Destroy(gameObject);
		}
		
	}
}
