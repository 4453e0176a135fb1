/*
 * Walker that starts walking from idle and turns at named obstacles or when stopped. It gets stuck
 * at grids and zombie doors, and bites enemies it touches through their handleAttack. When the
 * bite clip ends, the target is marked ATTACK-infected, scored and contaminated. Water dissolves
 * it, and Die plays the death clip. Revive, reached from a Priest, swaps it for the revivedPrefab
 * enemy and lowers the infection count.
 */
using UnityEngine;

public class Zombie : Character {
	public GameObject revivedPrefab;
	protected Ennemy attackTarget;
	
	void OnControllerColliderHit(ControllerColliderHit hit) {
		if ((state == Character.State.WALK)) {
			// Hitting these named obstacles ends handling with no bite check, turning the zombie
			// only when the move was mostly sideways.
			if ((hit.gameObject.name == "Crate")
			|| (hit.gameObject.name == "Stone block")
			|| (hit.gameObject.name == "Barrel")
			|| hit.gameObject.name.StartsWith("Relief")
			|| hit.gameObject.name.StartsWith("Spine")) {
				Vector3 normal = hit.moveDirection;
				if (Mathf.Abs(normal.x) > Mathf.Abs(normal.y)) {
					// A positive moveDirection x means it was moving right into the obstacle, so
					// it turns LEFT.
					direction = normal.x > 0 ? Direction.LEFT : Direction.RIGHT;
				}
				return;
			}
			else if ((hit.gameObject.name == "Grid") || (hit.gameObject.name == "ZombieDoor")) {
				// DoUpdate leaves STUCK once the controller moves again; the hit object gets a
				// "Collision" message only if it handles one.
				state = Character.State.STUCK;
				hit.gameObject.SendMessage("Collision", this, SendMessageOptions.DontRequireReceiver);
			}
			Ennemy ennemy = hit.gameObject.GetComponent<Ennemy>();
			// Both sides must be in a playing state; handleAttack decides per enemy type whether
			// Attack is called.
			if ((ennemy != null) && ennemy.state.IsPlayingState() && state.IsPlayingState()) {
				ennemy.handleAttack(this);
			}
		}
	}
	
	public void Attack(Ennemy ennemy) {
		state = State.ATTACK;
		anim.Stop();
		anim.Play("Attack");
		anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.AttackFinishedDelegate);
		this.attackTarget = ennemy;
		
		setAttackFeedback(ennemy.gameObject);
		
		SoundManager sm = GameManager.GetSoundManager();
		if(sm)
			sm.playSound(soundsType.zombieMoan1, this.audio);
	}
	
	public override void TouchWater (float immergedProportion) {
		
		SoundManager sm = GameManager.GetSoundManager();
		// The drowning sound plays on the SoundManager's own source and only when that source is
		// idle, so zombies dissolving together don't stack it.
		if(sm && !sm.audio.isPlaying)
			sm.playSound(soundsType.deathDrowningZombie, sm.audio);
		
		this.anim.Play("Dissolve");
		this.anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.DissolveFinishedDelegate);
		this.state = State.DROWNING;
		
		Rigidbody body = this.gameObject.AddComponent<Rigidbody>();
		body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		
		// The capsule copies the controller's shape so the body still collides after the
		// controller is removed.
		CapsuleCollider collider = this.gameObject.AddComponent<CapsuleCollider>();
		collider.height = this.controller.height;
		collider.radius = this.controller.radius;
		collider.center = this.controller.center;
		Destroy (this.controller);
	}
	
	private void DissolveFinishedDelegate(tk2dAnimatedSprite sprite, int clipId) {
		Destroy(this.gameObject);
		setDeathFeedback();
	}
	
	protected override void DoUpdate () {
		if (state == Character.State.IDLE) {
			state = Character.State.WALK;
			anim.Stop();
			anim.Play("Walk");
		}
		else if (state == Character.State.WALK) {
			float epsilon = 0.0002f;
			// A walking zombie that has nearly stopped turns around; revived ones are excluded.
			if ((controller.velocity.magnitude < epsilon) && !isRevived) {
				TurnAround();
			}
		} else if (state == Character.State.STUCK && controller.velocity != Vector3.zero) {
			state = Character.State.WALK;
		}
	}
	
	public void Die() {
		state = Character.State.DIYING;
		anim.Play("Death");
		anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.DeathDelegate);
	}
	
	private void AttackFinishedDelegate(tk2dAnimatedSprite sprite, int clipId) {
		// Cleared first so this delegate does not stay attached to the Walk clip.
		anim.animationCompleteDelegate = null;
		anim.Stop();
		anim.Play("Walk");
		state = State.WALK;
		if (attackTarget != null) {
			if(attackTarget.state != Character.State.REVIVED)
			{
				attackTarget.infectionType = Character.InfectionType.ATTACK;
				// Bite score is bittenQuantityScore times the infection type's value, then halved
				// by integer division: a product of 30 gives 15, and 31 also gives 15.
				GameManager.GetLevelInstance().inGameMenu.setScoreFeedback(attackTarget.transform.position + Vector3.up * 50 + Vector3.back * 0.1f, ""+GameInstance.GetInstance().GetScoringSetting().bittenQuantityScore * (int)attackTarget.infectionType / 2, Color.green);
			}
			attackTarget.contaminate();	
		}
	}
	
	public virtual void Revive() {
		
		// isRevived stops a second call from spawning a second enemy.
		if(!this.isRevived) {
			this.isRevived = true;
			Vector3 pos = transform.position;
			
			
			GameObject newEnnemyObject = (GameObject)Instantiate(revivedPrefab, pos, transform.rotation);
			Ennemy newEnnemy = newEnnemyObject.GetComponent<Ennemy>();
			newEnnemy.direction = direction;
			newEnnemy.transform.localScale = transform.localScale;
			
			SoundManager sm = GameManager.GetSoundManager();
			if(sm)
				sm.playSound(soundsType.zombieToHuman, newEnnemyObject.audio);
			
			CharacterController controller = newEnnemy.GetComponent<CharacterController>();
			controller.Move(Vector3.zero);
			newEnnemy.state = Character.State.REVIVED;
			newEnnemy.infectionType=Character.InfectionType.NULL;
			newEnnemy.isRevived = true;
			if(newEnnemy.GetComponent<Priest>() != null)
			{
				Destroy(newEnnemy.transform.FindChild("Sphere").gameObject);
			}
			
			ScoringManager.DecrementInfectionQuantity(this);
			
			// Die sets DIYING, so Sheriffs skip this zombie until Destroy removes it at the end of
			// the frame.
			this.Die();
			
			Destroy(gameObject);
		}
	}
	
	
}
