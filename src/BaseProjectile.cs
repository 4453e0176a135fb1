using UnityEngine;
using System;		// For using the Enum type

// Projectile-specific data store in the structure that will
// hold all the projectiles levels (in PlayerData)
public abstract class BaseProjectile : MonoBehaviour
{
    // This is for accessind different things with projectiles
    public enum Type
    {
        Brain,
        Eye,			
        Scarecrow,
        Skull,		
        Stomach,	
        Thorax,		
        Vertebra	
    }

    /// <summary>
    /// Each subclass returns its own Type, which selects sounds and the infected feedback.
    /// </summary>
    public abstract Type GetProjectileType();


    protected GameObject hitFeedback, infectedFeedback;
    internal int rebounds;
    internal int combo;

    public float hitModifier = 1;
    

    private bool hasTouchTheGround = false;

    public void AttachToPanier()
    {
        // From game manager ?
        LanceurManager lanceur = GameObject.Find("LanceurManager").GetComponent<LanceurManager>();
        transform.position = lanceur.Panier.transform.position;
    }


    /// <summary>
    /// Functions for all types of projectiles
    /// </summary>
    // Call from LanceurManager
    public virtual void LaunchProjectile()
    {
        // From game manager ?
        LanceurManager lanceur = GameObject.Find("LanceurManager").GetComponent<LanceurManager>();
        // Launch starts from the basket's rest position, not its current dragged position.
        transform.position = lanceur.Panier.InitialPositionOfPanier;
        
        // IsKinematic after fire, and add the velocity
        // Use current velocity, calculate with mousePosition 
        rigidbody.velocity = lanceur.VelocityToAffectToProjectile;

        LevelInstance level = GameManager.GetLevelInstance();
        // Decrement the projectile count for this level
        level.DecrementProjectileCount(this);

        // Only stomach and brain projectiles carry the infected feedback in flight.
        if (GetProjectileType() == Type.Stomach || GetProjectileType() == Type.Brain)
            SetInfectedProjectileFeedback();
    }

    // Used for a simple click (sounds annoying)
    internal void SetCurrentProjectile()
    {
        SetCurrentProjectile(false);
    }

    internal void SetCurrentProjectile(bool _silent)
    {
        // From game manager ?
        LanceurManager lanceur = GameObject.Find("LanceurManager").GetComponent<LanceurManager>();

       // Resets drag so the projectile flies unslowed after launch.
       rigidbody.drag = 0.0f;
       rigidbody.angularDrag = 5.0f;

        LevelInstance level = GameManager.GetLevelInstance();
        // Set current if still some to launch
        if (level.GetProjectileCount(this) > 0)
        {
            // Swapping is allowed only while nothing is launched, so the flying projectile cannot
            // be replaced.
            if (lanceur.CurrentState == LanceurManager.State.NOPROJECTILE
                || lanceur.CurrentState == LanceurManager.State.WAIT)
            {
                // Remove the previously selected projectile
                if (lanceur.CurrentProjectile != null)
                {
                    // The old selection is frozen and moved to this projectile's slot, swapping
                    // the two positions.
                    lanceur.CurrentProjectile.rigidbody.isKinematic = true;
                    lanceur.CurrentProjectile.transform.position = transform.position;
                }

                // Select the new one
                rigidbody.isKinematic = false;
                lanceur.CurrentProjectile = this;

                lanceur.CurrentState = LanceurManager.State.WAIT;
                // Collider stays off while waiting in the basket so it does not collide before
                // launch.
                collider.enabled = false;

                // Rebound and combo scoring restart for each newly selected projectile.
                hasTouchTheGround = false;
                rebounds = 0;
                combo = 0;
                ScoringManager.ResetCombo();
                ScoringManager.ResetRebound();
            }
        }

        if(!_silent)
        {
            SoundManager sound = GameManager.GetSoundManager();
            soundsType projSelectSound = soundsType.eyeSelect;
            switch (GetProjectileType())
            {
                case Type.Brain:
                    projSelectSound = soundsType.eyeSelect;
                    break;
                case Type.Eye:
                    projSelectSound = soundsType.eyeSelect;
                    break;
                case Type.Scarecrow:
                    projSelectSound = soundsType.scarecrowSelect;
                    break;
                case Type.Skull:
                    projSelectSound = soundsType.skullSelect;
                    break;
                case Type.Stomach:
                    projSelectSound = soundsType.stomachSelect;
                    break;
                case Type.Thorax:
                    projSelectSound = soundsType.thoraxSelect;
                    break;
                case Type.Vertebra:
                    projSelectSound = soundsType.spineSelect;
                    break;
            }
            if (sound)
                sound.playSound(projSelectSound, sound.audio);
        }
    }

    private void ClickProjectileButton()
    {
        SetCurrentProjectile(false);
        LanceurManager lnc = GameManager.GetLanceurManager();
        // If the button is available and the catapult in its initial state
        if (lnc.currentState == LanceurManager.State.NOPROJECTILE)
        {
            // Move camera right
            GameManager.GetCameraManager().MoveTo(lnc.transform.position.x, -1);
        }
    }

    // Use this when the projectile collide with anything
    private void OnCollisionEnter(Collision collision)
    {
        LanceurManager lanceur = GameManager.GetLanceurManager();

        // If the projectile is launched
        if (lanceur.CurrentState == LanceurManager.State.LAUNCHED)
        {
            // The projectile arrive to its point
            // Stop to display trail
            lanceur.MustDisplayTrail = false;
            // Display DiggingField as soon as the projectile falls
            GameManager.GetCameraManager().ShowGamefield();
            
                
            // If we collide with an enemie and haven't touch the ground first,
            // then the player gets points
            ScoringManager.IncrementRebound(this, collision.gameObject);
            if (collision.gameObject.GetComponent(typeof(Ennemy)) != null && !hasTouchTheGround)
            {
                ScoringManager.IncrementCombo(this, (Ennemy)collision.gameObject.GetComponent(typeof(Ennemy)));
            }
            // ..else the ground has been touched
            else
            {
                hasTouchTheGround = true;
            }
            

            // Notify every touched entity
            if (collision.gameObject.GetComponent(typeof(GameEntity)) != null)
            {
                GameEntity entity = (GameEntity)collision.gameObject.GetComponent(typeof(GameEntity));
                // Subclasses react through these SendMessage hooks instead of overriding
                // OnCollisionEnter.
                SendMessage("OnTouchEntity", new EntityCollision(entity, collision), SendMessageOptions.DontRequireReceiver);
            }

            // Notify when the ground is reached (the name must begin with "Ground").
            if (collision.gameObject.name.StartsWith("Ground"))
            {                
                SendMessage("OnTouchGround", collision, SendMessageOptions.DontRequireReceiver);
            }

            // Last notification
            SendMessage("OnTouchAnything", collision, SendMessageOptions.DontRequireReceiver);

            // Remove infected feedback, new one is create on HitFeedbackDelegate callback
            removeInfectedFeedback();


            // Plays on every launched collision, so each rebound spawns its own hit effect.
            SetHitFeedback(collision);
        }
    }

    #region removeInfectedFeedback
    public void removeInfectedFeedback()
    {
        if (infectedFeedback != null)
        {
            infectedFeedback.GetComponent<tk2dAnimatedSprite>().Stop();
            Destroy(infectedFeedback);
        }
    }
    #endregion
    #region Feedbacks
    protected virtual void DoUpdate()
    {
    }

    void Update()
    {
        LanceurManager lanceur = GameManager.GetLanceurManager();

        if (lanceur.CurrentState == LanceurManager.State.LAUNCHED && lanceur.CurrentProjectile == this)
        {
            // OnStopped is sent every frame while slow, so receivers may run repeatedly.
            if (rigidbody.velocity.magnitude < lanceur.epsilonVelocity)
            {
                SendMessage("OnStopped", null, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (infectedFeedback != null)
        {
            infectedFeedback.transform.position = transform.position;
            // Points the effect along the flight direction.
            infectedFeedback.transform.right = rigidbody.velocity;
        }

        DoUpdate();
    }

    #region Feedback Generic
    public void SetHitFeedback(Collision collision)
    {
        ObjectInstantier instantier = ((ObjectInstantier)FindObjectOfType(typeof(ObjectInstantier)));
        // Returns null when the "ProjectileHit" prefab is missing, which would throw on the next
        // line.
        hitFeedback = instantier.Instantiate("ProjectileHit");
        hitFeedback.transform.position = collision.contacts[0].point;
        hitFeedback.transform.up = collision.contacts[0].normal;
        tk2dAnimatedSprite spriteSheetAnimator = hitFeedback.GetComponent<tk2dAnimatedSprite>();
        // The hit effect destroys itself when its animation ends.
        spriteSheetAnimator.animationCompleteDelegate = HitFeedbackDelegate;

        SoundManager sound = GameManager.GetSoundManager();
        // Only eye and stomach have impact sounds; others fall back to the eye selection sound.
        soundsType hitSound = soundsType.eyeSelect;
        switch (GetProjectileType()) {
            case Type.Eye:
                hitSound = soundsType.eyeImpact;
                break;
            case Type.Stomach:
                hitSound = soundsType.stomachImpact;
                break;
        }
        if (sound)
            sound.playSound(hitSound, sound.audio);

    }

    private void HitFeedbackDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        Destroy(sprite.gameObject);
    }
    #endregion

    /// <summary>
    /// Set Feetbacks
    /// </summary>
    #region set feebacks methodes

    public void SetInfectedProjectileFeedback()
    {
        ObjectInstantier instantier = ((ObjectInstantier)FindObjectOfType(typeof(ObjectInstantier)));
        infectedFeedback = instantier.Instantiate("ProjectileInfected");
        infectedFeedback.transform.position = transform.position;
    }
    #endregion
    #endregion
}

// Entity touched by a projectile and the collision that occured
internal struct EntityCollision
{
    public readonly GameEntity entity;
    public readonly Collision collision;

    public EntityCollision(GameEntity _entity, Collision _collision)
    {
        entity = _entity;
        collision = _collision;
    }
}
