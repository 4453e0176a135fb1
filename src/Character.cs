/*
 * Base class for game characters that moves them each physics step with a CharacterController,
 * applying gravity and a walking speed picked by the current state. It also notices when a
 * character leaves the ground, turns that into a falling state, and on landing applies fall damage
 * to Ennemy instances before choosing the Up or Idle animation. Life loss in hit leads either to a
 * Death clip or to instant removal, and enemy kills from projectiles show score popups. Several
 * transitions are finished later by tk2d animation-complete delegates, so state and the sprite's
 * animationCompleteDelegate have to change together. Subclasses add behaviour through DoUpdate and
 * TouchWater.
 */
using UnityEngine;


[ ExecuteInEditMode ]
public abstract class Character : GameEntity
{
    public enum State
    {
        /// <summary>
        /// Each state carries three StateInfo flags, read through the IsPlayingState and
        /// IsMovingState calls in FixedUpdate.
        /// </summary>
        [StateInfo(true, false, true)]
        IDLE,
        [StateInfo(true, true, true)]
        WALK,
        [StateInfo(true, false, false)]
        ATTACK,
        [StateInfo(true, false, false)]
        FALLING,
        [StateInfo(true, true, true)]
        HYPNOTIZED,
        [StateInfo(true, false, true)]
        HYPNOTIZED2,
        [StateInfo(true, false, true)]
        JUMP,
        [StateInfo(false, false, false)]
        DROWNING,
        [StateInfo(false, false, false)]
        DIYING,
        [StateInfo(true, true, false)]
        AFRAID,
        [StateInfo(true, false, false)]
        TRAPPED,
        [StateInfo(true, false, false)]
        APPROACHED,
        [StateInfo(false, false, false)]
        VICTORY,
        [StateInfo(false, false, false)]
        DEFEAT,
		[StateInfo(true, true, true)]
        STUCK,
		[StateInfo(true, false, false)]
		UP,
		[StateInfo(true, true, false)]
        REVIVED
    }

    /// <summary>
    /// The values double as sprite scale and velocity sign: LEFT gives -1, which mirrors the sprite
    /// horizontally.
    /// </summary>
    public enum Direction {
        LEFT = -1,
        RIGHT = 1
    }
	
	public GameObject fireCharacterPrefab;
	// Feedbacks panels
	protected GameObject deathFeedback;
	protected GameObject attackFeedback;
	// animation
	internal tk2dAnimatedSprite anim;
	
    //fallback variable
    private float verticalVelocity;
    public float speed = 384;
    public float hypnotizedSpeed = 96;
    public float life = 1;
    public float fallingPositionLimit = 15;
    protected float fallingPosition = 0;
    public Direction direction = Direction.RIGHT;
    public State state;
    public bool isRevived = false;
    public enum InfectionType
    {
        NULL,
        FOG,
        ATTACK
    }
    public InfectionType infectionType;
    /// <summary>
    /// Cleared only at the end of a FixedUpdate that gets past the playing-state check, so it stays
    /// true while the character is in a non-playing state.
    /// </summary>
    internal bool bBeingCreated = true;
    
    //new rules
    public float fallMinimumHeight = 100f;
    public float fallMinimumHeightForUpAnimation = 100f;
    public float fallHitMultiplier = 1f;
    /// <summary>
    /// Height recorded when the FALLING state begins, compared with the landing height to get the
    /// fall distance.
    /// </summary>
    private float fallStartY = 0;
    protected CharacterController controller;
    /// <summary>
    /// Scales x into a tiny z offset so characters at different x get slightly different depths.
    /// </summary>
    private float epsilon = 0.000001f;

    //constructor
    protected Character() {}
   
    // Use this for initialization
    protected virtual void Start()
    {
        anim = GetComponent<tk2dAnimatedSprite>();
        controller = GetComponent<CharacterController>();
    }

    private void OnControllerColliderHit( ControllerColliderHit hit )
    {
    }

    protected virtual void DoUpdate()
    {
    }

    protected virtual void Update()
    {
        // Mirrors the sprite each frame to match direction, so code that only changes direction
        // still flips the sprite.
        anim.scale = new Vector3((int)direction, 1f, 1f);
    }

    public abstract void TouchWater(float immergedProportion);

    void FixedUpdate()
    {
        //------------------------------------
        //we want to force the z value
        //------------------------------------      
        Vector3 currentPosition = transform.position;
        //if we're drowning, the z axis coord needs to be higher
        if(state == State.DROWNING)
        {
            // Drowning characters are pushed to z = 2, away from the near-zero depth the others
            // use.
            currentPosition.z = 2;
        }
        else
        {
            // For example x = 1000 gives z = 0.001, keeping every non-drowning character close to
            // z = 0.
            currentPosition.z = epsilon * currentPosition.x;
        }
        transform.position = currentPosition;
        //------------------------------------

        if (!state.IsPlayingState()) return;

        // Gravity keeps adding up across physics steps and is only cleared once the controller
        // reports being grounded.
        verticalVelocity += Physics.gravity.y * Time.deltaTime;
        float horizontalVelocity = 0;

		if (state.IsMovingState()) {
            float modSpeed = speed;
			if(state == State.HYPNOTIZED || state == State.REVIVED) modSpeed = hypnotizedSpeed;
			// With LEFT and the default speeds this gives -384 units per second, or -96 when
			// hypnotized or revived.
			horizontalVelocity = (int)direction * modSpeed;
			
			anim.scale = new Vector3((int)direction, 1, 1);
		}
		
		Vector3 velocity = new Vector3(horizontalVelocity, verticalVelocity, 0);
		Vector3 moveOffset = velocity * Time.deltaTime;
		
		// isGrounded, read below, reflects this Move call.
		controller.Move(moveOffset);

        //fallback calcul :

        //if we're not falling, control our position in relation to our falling position
        if(state != State.FALLING && !controller.isGrounded )
        {
            // Zero acts as "not set": the first airborne step stores |x| + |y| as the reference.
            if (fallingPosition == 0) {
                fallingPosition = Mathf.Abs(transform.position.x) + Mathf.Abs(transform.position.y);
            }
            // Example: leaving the ground at (100, 50) stores 150, and reaching (110, 30) gives
            // |140 - 150| = 10, which is still within the default limit of 15.
            float calcul = Mathf.Abs(Mathf.Abs(transform.position.x) + Mathf.Abs(transform.position.y) - fallingPosition);
            if (calcul > Mathf.Abs(fallingPositionLimit)) {
                //conditions are met, let's freak out
                state = State.FALLING;
                fallStartY = transform.position.y;
                anim.Play("Falling");
            }
        }
        //if we're on the ground, update our fall position
        else
        {
            // Also runs every step while already FALLING, so the reference is taken fresh the next
            // time the character leaves the ground.
            fallingPosition = 0;
        }
        if(controller.isGrounded)
        {
			verticalVelocity = 0;

            if (state == State.FALLING) //really falling, or the charactercontroller is being stupid and returning falling while grounded
            {
                //calculate our fall height
                float fallHeight = fallStartY - transform.position.y;
                //is it more than our min height ? because we can fall off and not take damages
                //only the ennemy takes dmg from it
                //the player always "lands softly"
                if (this is Ennemy && (fallHeight > fallMinimumHeight))
                {
                    // Example: a fall from y = 400 to y = 150 is 250, and with a minimum of 100
                    // and a multiplier of 1 it deals 150 damage.
                    float speedMagnitude = (fallHeight - fallMinimumHeight) * fallHitMultiplier;
                    hit(speedMagnitude, null, true);
                }
                // Skipped when the fall damage just started the death sequence, so Up or Idle does
                // not replace the Death clip.
                if (state != State.DIYING) {
                    //is it more than our got up height
                    if (fallHeight > fallMinimumHeightForUpAnimation)
                    {
                        state = State.UP;
                        anim.Play("Up");
                        // UpFinishedDelegate brings the character back to IDLE or REVIVED once the
                        // Up clip ends.
                        anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(UpFinishedDelegate);
                    }
                    else
                    {
                        state = State.IDLE;
                        if (isRevived) state = State.REVIVED;
                        anim.Play("Idle");
                    }
                }
            }
        }

        DoUpdate();
        bBeingCreated = false;
    }
	
	public void moveTo(Vector3 target) {
		// Only acts when a Rigidbody exists; the local direction hides the field, so the direction
		// field itself is left unchanged.
		if(rigidbody) {			int direction = 1;
			if(target.x < transform.position.x)
				direction = -1;
			rigidbody.velocity = new Vector3(direction * speed, rigidbody.velocity.y, 0);			tk2dAnimatedSprite an = GetComponent<tk2dAnimatedSprite>();
			an.scale = new Vector3(direction, 1, 1);		}
	}
    
    /// <summary>
    /// Once DIYING, further hits are ignored. Damage is subtracted directly from life, so with the
    /// default life of 1 any hit of at least 1 kills.
    /// </summary>
    public override void hit(float speedMagnitude, GameObject hitProjectile, bool fromFall)
    {
        if (state != State.DIYING)
        {
            //update life
            life -= speedMagnitude;
            if (life <= 0)
            {
                //check if the current character can die
                if (anim.HasAnimWithName("Death"))
                {
                    //Life is finished, die
                    state = State.DIYING;
                    anim.Play("Death");
                    // DeathDelegate runs when the Death clip ends, spawning the death effect and
                    // then destroying this object.
                    anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(DeathDelegate);
                    SendMessage("IsDying", SendMessageOptions.DontRequireReceiver);

                    // Score popups only appear for Ennemy instances.
                    if (GetComponent<Ennemy>() != null)
                    {
                        ScoringSettings ss = GameInstance.GetInstance().GetScoringSetting();
                        InGameMenu igm = GameManager.GetLevelInstance().inGameMenu;

                        if (hitProjectile)
                        {
                            BaseProjectile proj = hitProjectile.GetComponent<BaseProjectile>();
                            //if this is a projectile killing our character
                            if (proj)
                            {
                                Vector3 feedbackPosition = transform.position + Vector3.up * 50;
                                string scoreText = "" + ss.enemyDeathScore;
                                Debug.Log(proj.rebounds + " " + proj.combo);
                                // The popup label comes from the projectile's counters: zero
                                // rebounds uses combo 1, 2 or 3, one rebound gives Bounce x1, and
                                // more gives Mega Bounce. A zero-rebound combo outside 1 to 3
                                // shows nothing.
                                if (proj.rebounds == 0)
                                {
                                    if (proj.combo == 1)
                                    {
                                        StartCoroutine(igm.setScoreFeedback(feedbackPosition, scoreText, Color.red, 0, "Direct Hit : +" + ss.directHitScore));
                                    }
                                    else if (proj.combo == 2)
                                    {
                                        StartCoroutine(igm.setScoreFeedback(feedbackPosition, scoreText, Color.red, 0, "Combo x2 : +" + ss.comboX2Score));
                                    }
                                    else if (proj.combo == 3)
                                    {
                                        StartCoroutine(igm.setScoreFeedback(feedbackPosition, scoreText, Color.red, 0, "Combo x3 : +" + ss.comboX3Score));
                                    }
                                }
                                else if (proj.rebounds == 1)
                                {
                                    StartCoroutine(igm.setScoreFeedback(feedbackPosition, scoreText, Color.red, 0, "Bounce x1 : +" + ss.reboundX1Score));
                                }
                                else if (proj.rebounds > 1)
                                {
                                    StartCoroutine(igm.setScoreFeedback(feedbackPosition, scoreText, Color.red, 0, "Mega Bounce : +" + ss.reboundXnScore));
                                }
                                // The counters are reset after the kill, so the next enemy this
                                // projectile kills starts again from zero.
                                proj.combo = 0;
                                proj.rebounds = 0;
                            }
                        }
                        else
                        {
                            igm.setScoreFeedback(transform.position + (Vector3.up * 50), "" + ss.enemyDeathScore, Color.red);
                        }
                    }
                }
                else
                {
                    //just die without the death animation, Lawnmower style
                    Destroy(gameObject);
                }
            }
        }
    }

    protected void LookTowards(Vector3 target)
    {
        // A target at exactly the same x counts as LEFT.
        direction = (target.x > transform.position.x ? Direction.RIGHT : Direction.LEFT);
        anim.scale = new Vector3((int)direction, 1f, 1f);
    }

    protected void TurnAround()
    {
        direction = (direction == Direction.RIGHT ? Direction.LEFT : Direction.RIGHT);
        anim.scale = new Vector3((int)direction, 1f, 1f);
    }

    /// <summary>
    /// Replaces the character with the fire prefab at the same position and rotation, notifying
    /// listeners through IsDying before the object is destroyed.
    /// </summary>
    public void Burn()
    {
        Instantiate(fireCharacterPrefab, transform.position, transform.rotation);
        SendMessage("IsDying", SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject);
    }

    protected void DeathDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        setDeathFeedback();
        Destroy(gameObject);
    }
    
    protected void UpFinishedDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        state = State.IDLE;
        if (isRevived) state = State.REVIVED;
        // Cleared so the delegate does not fire again when the Idle clip completes.
        anim.animationCompleteDelegate = null;
        anim.Play("Idle");
    }

    protected void AnimBeforeVictoryDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        state = State.VICTORY;
        anim.animationCompleteDelegate = null;
        // Characters without a Victory clip fall back to Idle.
        if (anim.HasAnimWithName("Victory")) anim.Play("Victory");
        else anim.Play("Idle");
    }

    public void LaunchVictoryAnimation()
    {
        if (state != State.DROWNING) {
            // While falling, victory is put off until the current clip completes; drowning
            // characters are left alone.
            if (state == State.FALLING) {
                    //wait for the character to finish falling before we play the victory anim
                    anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimBeforeVictoryDelegate);
                } else {
                    state = State.VICTORY;
                    if(anim.HasAnimWithName("Victory")) {
                        // Victory always faces RIGHT.
                        direction = Direction.RIGHT;
                        anim.Play("Victory");
                    } else {
                        anim.Play("Idle");
                    }
                }
        }
    }
    
    public void Stop()
    {
        // Defeat only sets the state and plays Idle, so the character keeps no other reaction.
        state = State.DEFEAT;
        anim.Play("Idle");
    }
	
	protected void setDeathFeedback() {
		ObjectInstantier oi = (ObjectInstantier) FindObjectOfType(typeof(ObjectInstantier));
		// The effect is placed where the character died; its own completion delegate removes it.
		deathFeedback = oi.Instantiate("CharacterDeath");
		deathFeedback.transform.position = transform.position;
		
		tk2dAnimatedSprite animSprite = deathFeedback.GetComponent<tk2dAnimatedSprite>();
		animSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(DeathFeedbackFinishedDelegate);		
	}
	
	private void DeathFeedbackFinishedDelegate(tk2dAnimatedSprite sprite, int clipId) {
		Destroy(sprite.gameObject);
        LevelInstance inst = GameManager.GetLevelInstance();
        // Started on the level instance, since this character was destroyed right after the effect
        // was spawned.
        inst.StartCoroutine(inst.inGameMenu.UpdateAliveEnemies());
	}
	
	protected void setAttackFeedback(GameObject _target) {
		ObjectInstantier oi = (ObjectInstantier) FindObjectOfType(typeof(ObjectInstantier));
		attackFeedback = oi.Instantiate("CharacterAttack");
		// Placed 30 units below the target's position.
		attackFeedback.transform.position = _target.transform.position - Vector3.up * 30;
		
		tk2dAnimatedSprite animSprite = attackFeedback.GetComponent<tk2dAnimatedSprite>();
		animSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AttackFeedbackFinishedDelegate);		
	}
	
	private void AttackFeedbackFinishedDelegate(tk2dAnimatedSprite sprite, int clipId) {
		Destroy(sprite.gameObject);
	}
}
