/*
 * A fireball waits, then flies with its sprite turned along its velocity. On touching anything it
 * lands and sets the touched object alight if that object can burn and is not already burning.
 */
using UnityEngine;

public class FireBallProjo : BaseProjectile {

    private enum State {
        WAIT = 0,
        LAUNCHED = 1,
        LANDED = 2
    }

    private State state;
    private tk2dAnimatedSprite anim;

    void Start() {
        this.state = State.WAIT;
        this.anim = GetComponent<tk2dAnimatedSprite>();
        this.anim.Play("Wait");
    }

    protected override void DoUpdate() {
        if (this.state == State.LAUNCHED) {
            // Pointing the local right axis along the velocity turns the sprite to follow its arc,
            // but only while launched.
            transform.right = rigidbody.velocity.normalized;
        }
    }

    void OnTouchAnything(Collision collision)
    {
		this.state = State.LANDED;
		this.anim.Play("Wait");
        // Landing happens on every touch, whether or not the touched object is burnable.
        BurnableObject burnable = collision.gameObject.GetComponent<BurnableObject>();
        if (burnable != null && burnable.CanBurn && !burnable.IsBurning)
        {
            burnable.Burn();
        }
    }

    /// <summary>
    /// Launchs the projectile.
    /// </summary>
    public override void LaunchProjectile() {
        this.state = State.LAUNCHED;
        this.anim.Play("Launched");
        base.LaunchProjectile();
    }

    public override BaseProjectile.Type GetProjectileType() {
        return BaseProjectile.Type.Brain;
    }

}
