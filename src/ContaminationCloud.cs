/*
 * A short-lived trigger zone that turns enemies entering it into zombies by fog infection. It
 * plays its sound on start and counts remainingLifeTime down each frame. When time runs out it
 * signals the zone-end feedback and destroys itself. For each enemy that enters, it shows score
 * feedback, adds a direct-hit bonus line tied to the parent projectile's combo, then calls
 * contaminate.
 */
using UnityEngine;

public class ContaminationCloud : MonoBehaviour {
	internal StomachProjo parentProjectile;
	public float remainingLifeTime = 5;
	
	private void Start() {
		SoundManager sm = GameManager.GetSoundManager();
		if(sm)
			sm.playSound(soundsType.infectionZone, this.audio);
	}
	
	private void Update() {
		remainingLifeTime -= Time.deltaTime;
		if (remainingLifeTime <= 0) {
			GameManager.GetGameInstance().SetZoneEndFeedback(gameObject);
			Destroy(gameObject);
		}
		Vector3 pos = transform.position;
		// Pinned to z 0.01 every frame, wherever the cloud was spawned or moved.
		pos.z = 0.01f;
		transform.position = pos;
	}
	
	private void OnTriggerEnter (Collider collider){
		Ennemy ennemy = collider.gameObject.GetComponent<Ennemy>();
		// Skips enemies already converted and those whose state is not a playing state.
		if(ennemy != null && !ennemy.alreadyContamined && ennemy.state.IsPlayingState()) {
			// A revived enemy keeps its current infection type instead of becoming FOG; the score
			// shown below is multiplied by that type.
			if(ennemy.state != Character.State.REVIVED)
				ennemy.infectionType = Character.InfectionType.FOG;
			
			// The direct-hit line appears only while the parent projectile's combo is exactly 1
			// and the enemy is within 100 units. Resetting combo to 0 means any later enemy
			// reached by this projectile gets the plain feedback.
			if(this.parentProjectile.combo==1 && Vector3.Distance(ennemy.transform.position, transform.position) < 100)
			{
				StartCoroutine(GameManager.GetLevelInstance().inGameMenu.setScoreFeedback(ennemy.transform.position + Vector3.up * 50 + Vector3.back * 0.1f, ""+GameInstance.GetInstance().GetScoringSetting().infectionQuantityScore * (int)ennemy.infectionType, Color.green, 0f, "Direct hit : +" + GameInstance.GetInstance().GetScoringSetting().directHitScore));
				parentProjectile.combo = 0;
			} else {
				GameManager.GetLevelInstance().inGameMenu.setScoreFeedback(ennemy.transform.position + Vector3.up * 50 + Vector3.back * 0.1f, ""+GameInstance.GetInstance().GetScoringSetting().infectionQuantityScore * (int)ennemy.infectionType, Color.green);
			}
			ennemy.contaminate();
		}
	}
}
