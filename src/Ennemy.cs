/*
 * Base behaviour for enemies: waypoint patrol, random idle animations, reactions to hypnotize and
 * scare projectiles, drowning, and turning into a zombie. DoUpdate first applies per-state
 * reactions, then drives the patrol. contaminate spawns the zombie prefab and copies direction,
 * scale and, unless revived, infection type. It then attaches the infection animation, updates
 * scoring and destroys the enemy. Subclasses supply handleAttack and may replace contaminate.
 */
using UnityEngine;

public abstract class Ennemy : Character {
	public GameObject zombiePrefab;
	private GameObject infectionFeedback;
	public float maximumImmersionProportion = 0.8f;
	
	public WayPoint[] wayPoints;
	/// <summary>
	/// -1 means the patrol has not started; DoUpdate sets it to 0 on the first patrol frame if
	/// there are waypoints.
	/// </summary>
	private int currentWayPointIndex = -1;
	
	internal EyeProjo hypnotizeProjectile;
	internal ScarecrowProjo afraidProjectile;
	
	private bool sleeping;
	public float animationIdleRate = 0.5f;
	protected string[] idleAnimations;
	private bool inIdleAnimation;
	
	/// <summary>
	/// Set first in contaminate, so a second cloud or bite before the deferred Destroy spawns no
	/// second zombie.
	/// </summary>
	internal bool alreadyContamined = false;
	
	public abstract void handleAttack(Zombie zombie);
	
	public virtual void contaminate() {
		if (!alreadyContamined) {
			alreadyContamined = true;
			GameObject newZombieObject = (GameObject)Instantiate(this.zombiePrefab, this.transform.position, this.transform.rotation);
			Zombie newZombie = newZombieObject.GetComponent<Zombie>();
			// A revived enemy does not pass its infection type on; the zombie keeps the prefab's
			// value.
			if (state != Character.State.REVIVED) {
				newZombie.infectionType = infectionType;
			}
			newZombie.state = Character.State.WALK;
			newZombie.direction = direction;
			newZombie.transform.localScale = this.transform.localScale;
			
			setInfectionFeedback(newZombieObject);
			
			ScoringManager.IncrementInfectionQuantity(this);
			
			Destroy(gameObject);
		}
	}
	
	private void NextWayPoint() {
		// Wraps round so the patrol loops: with 3 waypoints the index goes 0, 1, 2, 0.
		currentWayPointIndex++;
		if (currentWayPointIndex >= wayPoints.Length) currentWayPointIndex = 0;
	}
	
	protected override void DoUpdate() {
		
		if (state == Character.State.HYPNOTIZED) {
			LookTowards(hypnotizeProjectile.transform.position);
		}
		
		if (state == Character.State.AFRAID) {
			// Faces away from the scarecrow: when the enemy is left of it (or level), it looks
			// left.
			if (transform.position.x - afraidProjectile.transform.position.x <= 0) {
				LookTowards(transform.position - Vector3.right);
			}
			else { 
				LookTowards(transform.position + Vector3.right);
			}	
		}
		
		const float epsilon = 0.0002f;
		if (state == Character.State.REVIVED) {
			if (anim.CurrentClipName != "Hipnotized" && anim.HasAnimWithName("Hipnotized")) {	
				anim.Play("Hipnotized");
			}
			// A revived enemy that has nearly stopped (speed under 0.0002) turns around, so it
			// keeps walking back and forth.
			if (controller.velocity.magnitude < epsilon) {
				this.TurnAround();
			}
		}
		
		// HandleWayPointState decides which states patrol; a sleeping enemy skips the patrol
		// entirely.
		if (!sleeping && state.HandleWayPointState()) {
			if (currentWayPointIndex == -1 && wayPoints.Length > 0) {
				currentWayPointIndex = 0;
				this.GoTo(wayPoints[currentWayPointIndex]);
			}
			else if (currentWayPointIndex != -1) {
				WayPoint wayPoint = wayPoints[currentWayPointIndex];
				// Arrival means passing the waypoint in the walking direction: walking left, the
				// enemy arrives once its x is below the waypoint's x.
				bool isArrived = direction == Direction.LEFT ?
				                 transform.position.x < wayPoint.transform.position.x :
				                 transform.position.x > wayPoint.transform.position.x;
				if (isArrived) {
					wayPoint.Reached(this);
					this.NextWayPoint();
					// If the enemy is sleeping after Reached, it returns before GoTo and stays
					// idle; the index has already advanced, so WakeUp heads to the next waypoint.
					if (this.sleeping) return;
				}
				else if (controller.velocity == Vector3.zero) {
					this.NextWayPoint();
				}
				GoTo(wayPoints[currentWayPointIndex]);
			}
		}
		if (idleAnimations != null && idleAnimations.Length > 0) {
			// The chance per frame is animationIdleRate * deltaTime; at 0.5 and 60 fps that is
			// about 0.0083, roughly one idle animation every two seconds of idling.
			if (state == Character.State.IDLE && !inIdleAnimation && Random.value < animationIdleRate * Time.deltaTime) {
				int animationIndex = Random.Range(0, idleAnimations.Length);
				anim.Play(idleAnimations[animationIndex]);
				anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.IdleFinishedDelegate);
				inIdleAnimation = true;
			}
			// Leaving IDLE clears the flag even if the idle clip's completion delegate has not
			// fired.
			if (state != Character.State.IDLE) inIdleAnimation = false;
		}
	}
	
	public void Sleep() {
		sleeping = true;
		state = Character.State.IDLE;
		anim.Play("Idle");
	}
	
	public void WakeUp() {
		sleeping = false;
		// Resumes toward the waypoint chosen before sleeping; currentWayPointIndex must already be
		// a valid index, not -1.
		GoTo(wayPoints[currentWayPointIndex]);
	}
	
	protected void GoTo(WayPoint wayPoint) {
		LookTowards(wayPoint.transform.position);
		state = Character.State.WALK;
		if (anim.CurrentClipName != "Walk") {
			anim.Play("Walk");
		}
	}
	
	// Methode permettant d'hypnotizer un ennemi
	public void hypnotize(EyeProjo projectile) {
		
		// On l'hypnotize que si il n'est pas deja hypnotizer
		if(state != State.HYPNOTIZED)
		{
			state = State.HYPNOTIZED;
			this.hypnotizeProjectile = projectile;
			LookTowards(hypnotizeProjectile.transform.position);
			if (anim.HasAnimWithName("Hipnotized")) anim.Play("Hipnotized");
		} else {
			// La distance entre l'ennemie et le projectile permet de determiner si dans ce cas de colision
			// on doit deja le puter, ceci evite d'avoir un hypnote au lieu d'un revivre.
			float epsilonAction = 1.0f;
			// Only the x gap counts: within 1 unit on either side, the second hypnotize stage is
			// applied.
			float distanceZombie = transform.position.x - projectile.transform.position.x;
			if( distanceZombie < epsilonAction && distanceZombie > -epsilonAction) hypnotize2(projectile);
		} 
	}
	
	public void hypnotize2(EyeProjo projectile) {
		state = State.HYPNOTIZED2;
		this.hypnotizeProjectile = projectile;
		LookTowards(hypnotizeProjectile.transform.position);
		if (anim.HasAnimWithName("Hipnotized2")) {
			anim.Play("Hipnotized2");
		}
		else {
			anim.Stop();
		}
	}
	
	public void afraid(ScarecrowProjo projectile) {
		state = State.AFRAID;
		this.afraidProjectile = projectile;
	}
	
	public override void TouchWater(float immergedProportion) {
		
		// Immersion above maximumImmersionProportion (0.8 by default) starts drowning; shallower
		// contact does nothing here.
		if (immergedProportion > maximumImmersionProportion) {
			this.anim.Play("Drowning");
			this.anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.DrowningFinishedDelegate);
			this.state = State.DROWNING;
			
			// A Rigidbody confined to the plane and kept from rotating lets physics move the body
			// once the CharacterController is removed below.
			Rigidbody body = this.gameObject.AddComponent<Rigidbody>();
			body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			
			
			InGameMenu igm = GameManager.GetLevelInstance().inGameMenu;
			ScoringSettings ss = GameInstance.GetInstance().GetScoringSetting();
			igm.setScoreFeedback(this.transform.position + Vector3.up * 50, ""+ss.enemyDeathScore, Color.red, 0.5f);
			
			SoundManager sm = GameManager.GetSoundManager();
			if(sm)
				StartCoroutine(sm.playSoundWithDelay(soundsType.deathDrowningPeon, this.audio, 0.3f));
				
			Destroy(this.controller);
		}
	}
	
	public void IsDying() {
		ScoringManager.IncrementEnemyDeath(this);
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so setDeathFeedback and scoring can still use
	/// this object.
	/// </summary>
	private void DrowningFinishedDelegate(tk2dAnimatedSprite sprite, int clipId) {
		Destroy(this.gameObject);
		setDeathFeedback();
		ScoringManager.IncrementEnemyDeath(this);
	}
	
	private void IdleFinishedDelegate(tk2dAnimatedSprite sprite, int clipId) {
		anim.Play("Idle");
		inIdleAnimation = false;
	}
	
	protected void setInfectionFeedback (GameObject _zombie)
	{
		// Needs an ObjectInstantier in the scene. The feedback is parented to the new zombie so it
		// follows it, and it is destroyed when its clip completes.
		ObjectInstantier objInst = (ObjectInstantier)FindObjectOfType(typeof(ObjectInstantier));
		this.infectionFeedback = objInst.Instantiate("CharacterInfection");
		this.infectionFeedback.transform.position = _zombie.transform.position - Vector3.up*30;
		this.infectionFeedback.transform.parent = _zombie.transform;
		tk2dAnimatedSprite anim = this.infectionFeedback.GetComponent<tk2dAnimatedSprite>();		
		anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.InfectionFeedbackFinishedDelegate);
	}
	
	private void InfectionFeedbackFinishedDelegate(tk2dAnimatedSprite sprite, int clipId) {
		Destroy(this.infectionFeedback);
	}
	
}
