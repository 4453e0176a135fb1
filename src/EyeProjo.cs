/*
 * A launched eye, once stopped, spawns a landed copy from projectile3Prefab together with an area
 * effect sized by effectRadius, then parks itself far below the view. The landed copy counts its
 * lifetime down in DoUpdate and hypnotizes nearby alive enemies each frame while time remains. On
 * expiry it ends the zone effect, destroys itself and returns the enemies it hypnotized to idle.
 * Enemies that touch the landed copy's trigger collider get hypnotize2 instead.
 */
using UnityEngine;

public class EyeProjo : BaseProjectile {

    public GameObject projectile3Prefab;
    public GameObject areaEffectPrefab;
    protected Object effect;
    public float effectRadius = 1.0f;
    public float lifetime = 5.0f;

    protected enum State {
        LAUNCHED,
        LANDED
    }

    protected State currentState;

    void OnStopped()
    {
        // Only a launched eye spawns a copy, and the copy is created already LANDED, so this does
        // nothing when the copy stops.
        if (currentState == State.LAUNCHED)
        {
            //Instanciate eye after 
            GameObject proj3 = (GameObject)Object.Instantiate(projectile3Prefab, transform.position, transform.rotation);
            EyeProjo proj3Script = proj3.GetComponent<EyeProjo>();
            // Kinematic keeps the copy fixed where the eye stopped, and the trigger collider lets
            // enemies pass through while still raising OnTriggerEnter.
            proj3Script.currentState = State.LANDED;
            proj3Script.rigidbody.isKinematic = true;
            proj3Script.collider.isTrigger = true;
            Vector3 effectPos = transform.position;
            effectPos.z = 0.2f;
            proj3Script.effect = Object.Instantiate(areaEffectPrefab, effectPos, transform.rotation);
            (proj3Script.effect as GameObject).transform.localScale = new Vector3(effectRadius / 64f, effectRadius / 64f, 1);

            SoundManager soundManager = GameManager.GetSoundManager();
            if (soundManager)
            {
                soundManager.playSound(soundsType.eyeZone, (proj3Script.effect as GameObject).audio);
            }

            //Move the projectile out of the view
            transform.position = new Vector3(0,-1000,0);// we cannot destroy the game object now because of the projectiles class which handles the wave spawn
        }
    }

    protected override void DoUpdate() {
        if (currentState == State.LANDED) {
            lifetime -= Time.deltaTime;
			if (lifetime <= 0) {
				if(effect != null)
				{
        			// The zone-end feedback is raised while the effect object still exists, before
        			// it is destroyed.
        			GameManager.GetGameInstance().SetZoneEndFeedback(effect as GameObject);
					Object.Destroy(effect);
				}
				Object.Destroy(gameObject);
				//restore enemies
				Ennemy[] enemyArray = GameManager.GetAliveEnnemiesArray();
				foreach (Ennemy enemy in enemyArray)
				{
					if(enemy.state == Character.State.HYPNOTIZED ||enemy.state == Character.State.HYPNOTIZED2)
					{
						// Only enemies hypnotized by this projectile are released, so enemies held
						// by other eyes keep their state.
						if(enemy.hypnotizeProjectile == this)
						{
                            enemy.state = Character.State.IDLE;
                            enemy.anim.Play("Idle");
                        }
					}
				}
            } else 
			{
				Ennemy[] enemyArray = GameManager.GetAliveEnnemiesArray();

	            foreach (Ennemy enemy in enemyArray) {
					float dist = (enemy.transform.position - transform.position).magnitude;
					// This runs every frame, so an enemy that is still in range gets hypnotize
					// called again. Enemies under hypnotize2, dying or drowning are left alone.
					if(dist < effectRadius && enemy.state != Character.State.HYPNOTIZED2 && enemy.state != Character.State.DIYING && enemy.state != Character.State.DROWNING)
					{
                        enemy.hypnotize(this);
                    }
				}
			}
        }
    }

    public static Character[] GetEnnemies() {
        return FindObjectsOfType(typeof(Character)) as Character[];
    }

    public override void LaunchProjectile() {
        this.currentState = State.LAUNCHED;
        base.LaunchProjectile();
    }

    public override BaseProjectile.Type GetProjectileType() {
        return BaseProjectile.Type.Eye;
    }

    void OnTriggerEnter(Collider collider) {
        Ennemy ennemy = collider.gameObject.GetComponent<Ennemy>();
        
        if (ennemy != null)
        {
            if(ennemy.state.IsPlayingState() && ennemy.state != Character.State.HYPNOTIZED2)//state is rising, idle or walking and not hypnotized2 already
            {
                Debug.Log(ennemy);
                ennemy.hypnotize2(this);
            }
        }
    }
}
