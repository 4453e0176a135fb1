/*
 * Makes a blacksmith kill a zombie that reaches it from the side it faces. The zombie is held in
 * place while the attack animation plays, and it dies when the clip completes.
 */
using UnityEngine;

public class Blacksmith : Ennemy
{
	private Zombie attackTarget;
	public Blacksmith ()
	{
		idleAnimations = new string[] {"Blink", "Wait"};
	}
	
	public override void handleAttack (Zombie zombie)
	{
		// Equal x positions count as LEFT.
		Direction direction;
		if(zombie.transform.position.x > this.transform.position.x)
			direction = Direction.RIGHT;
		else
			direction = Direction.LEFT;
		
		// A zombie coming from behind, or any zombie once the blacksmith is revived, attacks the
		// blacksmith instead.
		if (direction != this.direction || this.isRevived) {
			zombie.Attack(this);
		} else {
			// While one attack runs, a second zombie from the front gets no response at all.
			if (this.state != State.ATTACK) {
				state = State.ATTACK;
				anim.Play ("Attack");
				anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AttackFinishedDelegate);
				attackTarget = zombie;
				zombie.state = State.STUCK;
				setAttackFeedback(zombie.gameObject);
				SoundManager sound = GameManager.GetSoundManager();
				if (sound) StartCoroutine(sound.playSoundWithDelay(soundsType.hammerHit, audio, 0.3f));
				
			}
		}
	}
	
	/// <summary>
	/// Runs when the Attack clip ends and kills the zombie stored when that attack began.
	/// </summary>
	void AttackFinishedDelegate( tk2dAnimatedSprite sprite, int clipId){
		anim.Play("Idle");
		state = State.IDLE;
		attackTarget.Die();
	}
}
