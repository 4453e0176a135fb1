/*
 * A variant of the eye whose landed copy frightens enemies instead of hypnotizing them. Each
 * frame, enemies inside effectRadius are made afraid of it, and enemies outside the radius that
 * are afraid of it return to idle. On expiry it destroys itself and its effect and releases its
 * frightened enemies.
 */
using UnityEngine;

public class ScarecrowProjo : EyeProjo {

    protected override void DoUpdate() {
        if (currentState == State.LANDED)
        {
            lifetime -= Time.deltaTime;
            if (lifetime <= 0)
            {
                Object.Destroy(gameObject);
                Object.Destroy(effect);

                Ennemy[] enemyArray = GameManager.GetAliveEnnemiesArray();
                foreach (Ennemy enemy in enemyArray)
                {
                    // Only enemies afraid of this projectile are released, so other scarecrows
                    // keep theirs.
                    if (enemy.state == Character.State.AFRAID && enemy.afraidProjectile == this)
                    {
                        enemy.state = Character.State.IDLE;
                    }
                }
            }
            else
            {
                Ennemy[] enemyArray = GameManager.GetAliveEnnemiesArray();

                foreach (Ennemy enemy in enemyArray)
                {
                    float dist = (enemy.transform.position - transform.position).magnitude;
                    if (dist < effectRadius)
                    {
                        enemy.afraid(this);
                    }
                    else if (enemy.state == Character.State.AFRAID && enemy.afraidProjectile == this)
                    {
                        enemy.state = Character.State.IDLE;
                    }
                }
            }
        }
    }

    public override void LaunchProjectile()
    {
        // The base call is EyeProjo's, which sets the launched state before the shared launch
        // runs.
        base.LaunchProjectile();
    }

    public override BaseProjectile.Type GetProjectileType()
    {
        return BaseProjectile.Type.Scarecrow;
    }
}
