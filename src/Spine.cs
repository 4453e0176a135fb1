using UnityEngine;

public class Spine : SavableObject {
	tk2dAnimatedSprite anim;
	bool isDead;
	public float lifetime = 600f; // seconds
	public float animationIdleRate = 0.1f; // Probability of a random animation occuring each second
	
	// Use this for initialization
	protected void Start() {
		anim = GetComponent<tk2dAnimatedSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		if (!isDead && !anim.isPlaying()) {
			// Below three Wait lengths, Wait plays steadily; between three and five, none plays;
			// above, scaling by deltaTime makes the idle chance per second.
			if (lifetime < 3*anim.GetAnimLength("Wait")) {
				anim.Play("Wait");
			} else if (lifetime >= 5*anim.GetAnimLength("Wait") && Random.value < animationIdleRate * Time.deltaTime) {
				anim.Play("Wait");
			}
		}
		if (!isDead && lifetime > 0) {
			lifetime -= Time.deltaTime;
			if (lifetime <= 0f) {
				anim.Play("Down");
				anim.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(DestroyDelegate);
				// Keeps Update from playing Wait over Down.
				isDead = true;
			}
		}
	}
	
	private void DestroyDelegate(tk2dAnimatedSprite sprite, int clipId) {
		Destroy(gameObject);
	}
}
