using UnityEngine;

// This class applies to a 'cage' object after it has been laid down by the player
// A cage is designed to hold an incoming zombie in place for a while

public class Cage : SavableObject {
    private tk2dAnimatedSprite anim;
    private GameObject ennemyTrapped; // Used to save the trapped enemy
    /// <summary>
    /// Seconds before the cage opens or closes.
    /// </summary>
    public float lifetime = 600f;
    private bool isDead;

    // Use this for initialization
    protected void Start()
    {
        anim = GetComponent<tk2dAnimatedSprite>();
        // Moved 3 units toward the camera so the cage draws in front of enemies.
        transform.position -= (Vector3.forward*3);
	}

    void Update()
    {
        if(ennemyTrapped != null && !isDead)
        {
            // Holds the trapped enemy on the cage's x while its y is left free.
            ennemyTrapped.transform.position = new Vector3(transform.position.x, ennemyTrapped.transform.position.y, 0);
        }
        
        if(!isDead && lifetime > 0)
        {
            lifetime -= Time.deltaTime;
            if(lifetime <= 0)
            {
               if(ennemyTrapped != null) //An enemy is stuck in the trap
               {
                   // A trapped enemy is released to idle before the cage relaxes, then closes and
                   // is destroyed.
                   ennemyTrapped.GetComponent<Ennemy>().state = Ennemy.State.IDLE;
                    anim.Play("Relaxes");
                    anim.animationCompleteDelegate = OnEndRelaxesAnimation;
               }
               else
               {
                   anim.Play("Close");
                   anim.animationCompleteDelegate = DestroyDelegate;
               }
               isDead = true;
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        Ennemy e = other.gameObject.GetComponent<Ennemy>();
        // Catches only one enemy, and never while an animation plays, so closing or relaxing cages
        // trap nothing.
        if ( e != null  &&  e.state != Ennemy.State.TRAPPED && ennemyTrapped == null && !anim.isPlaying())
        {
            ennemyTrapped = other.gameObject;
            e.state = Character.State.TRAPPED;
            anim.Play("Block");
            
            // once its trapped, an enemy can't move even if it's on the path he has chosen
            // But he still want to continue after the player pass his inner_walls
            // To solve this issue the OuterWall what the enemy collide-with, will notify him to move again (see OnTriggerEnter(Collider) of OuterWall)

        } 
    }

    // Once the cage has relaxed, it closes
    void OnEndRelaxesAnimation(tk2dAnimatedSprite sprite, int clipId)
    {
        anim.Play("Close");
        anim.animationCompleteDelegate = DestroyDelegate;
    }

    void DestroyDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        Destroy(gameObject);
    }
}
