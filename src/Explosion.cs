/*
 * Blasts everything within a sphere. It spawns a sound and animation effect, pushes rigidbodies
 * outward, calls hit on each GameEntity with hitPower, then destroys its own object. The effect
 * object lives on separately and removes itself when its animation ends.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	#region Public Vars
	public float radius;
	public float pulsePower;
	public float hitPower;
	#endregion
	#region Private Vars
	private GameObject explosionFeedback;
	
	#endregion
	
	#region Public functions
	
    public void Explode() {
		// The parameterless form centres the blast on this object.
		Explode(transform.position);
	}

	public void Explode(Vector3 _pos)
	{
		SetExplosionFeedbackDelegate(_pos);
		
		Collider[] colliders = Physics.OverlapSphere(_pos, radius);

		foreach (Collider hit in colliders) {
			if (hit.rigidbody) {
				hit.rigidbody.AddExplosionForce(pulsePower, _pos, radius);
			}
			GameEntity goScript = hit.gameObject.GetComponent<GameEntity>();
			if(goScript != null){
				// There is no projectile and the hit is not from a fall, so only hitPower carries
				// information.
				goScript.hit(hitPower,null,false);
			}
		}
		// The object is destroyed last, after the effect and the damage have been dispatched from
		// its position.
		Destroy(gameObject);
	}
	
	#endregion
	#region Private Functions
	private void SetExplosionFeedbackDelegate(Vector3 _pos)
	{
		// init
		ObjectInstantier objectInstantier = (ObjectInstantier) FindObjectOfType(typeof(ObjectInstantier));
		// The effect comes from the scene's ObjectInstantier, so one must exist or this
		// dereference fails.
		explosionFeedback = objectInstantier.Instantiate("Explosion");
		explosionFeedback.transform.position = _pos;
		
		// play effect sound
		SoundManager soundManager = GameManager.GetSoundManager();
		if (soundManager) {
			soundManager.playSound(soundsType.explosion,explosionFeedback.audio);
		}
		
		// handle animation effect
		tk2dAnimatedSprite animatedSprite = explosionFeedback.GetComponent<tk2dAnimatedSprite>() ; 
		// The effect object is destroyed by this callback when its clip completes, not by this
		// component.
		animatedSprite.animationCompleteDelegate = ExplosionFeedbackEndFeedbackDelegate;
		animatedSprite.Play(8);
	}
	
	private void ExplosionFeedbackEndFeedbackDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		Destroy(sprite.gameObject);
	}
	#endregion
}
