/*
 * Drives the launcher pouch from LanceurManager's state each frame. In WAIT, a press inside an
 * enlarged box around the pouch starts PREPARE_LAUNCH, plays a sound and pans the camera when the
 * pouch is near a screen edge. In PREPARE_LAUNCH the pouch follows the mouse within
 * maxDistancePanier of its rest point, and releasing the button sets the launch velocity and
 * enters LAUNCHING. In LAUNCHING the pouch moves back to rest, then launches the projectile and
 * hands the camera to FollowProjectile.
 */
using UnityEngine;

public class Panier : MonoBehaviour
{
	public float boxScale = 1f;
	private Vector3 initialPositionOfPanier;

	private tk2dSprite sprite;

	public tk2dSprite Sprite {
		get {
			return sprite;
		}
	}

	public Vector3 InitialPositionOfPanier {
		get {
			return initialPositionOfPanier;
		}
	}

	void Start ()
	{

		//Initial position of the pocket
		sprite = GetComponent<tk2dSprite> ();
		// The rest position is fixed at Start, and both the pull and the launch velocity are
		// measured from it.
		initialPositionOfPanier = sprite.transform.position;
	}

	void Update ()
	{
		LanceurManager lm = GameObject.Find ("LanceurManager").GetComponent<LanceurManager> ();

		Vector3 mousePosition = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		// Flattened so that distances and MoveTowards stay in the 2D plane.
		mousePosition.z = 0.0f;

		switch (lm.CurrentState) {
		case LanceurManager.State.WAIT:
			//If the player begins to press the click mouse
			if (Input.GetMouseButton (0)) {
				// The half-extents are the full sprite size times boxScale, so at 1 the hit box is
				// twice the sprite's size in each direction.
				float minX = sprite.transform.position.x - (renderer.bounds.size.x * boxScale);
				float maxX = sprite.transform.position.x + (renderer.bounds.size.x * boxScale);
				float maxY = sprite.transform.position.y + (renderer.bounds.size.y * boxScale);
				float minY = sprite.transform.position.y - (renderer.bounds.size.y * boxScale);

				//If the mousePosition is clicked on the bounding box of the pocket
				if ((mousePosition.x >= minX && mousePosition.x <= maxX) && (mousePosition.y >= minY && mousePosition.y <= maxY)) {
					lm.CurrentState = LanceurManager.State.PREPARE_LAUNCH;

					SoundManager soundManager = GameManager.GetSoundManager();
					if (soundManager) {
						soundManager.playSound(soundsType.stretchLauncher, soundManager.audio);
					}
					
					
					//Parallax slide
					Vector3 positionInViewport = GameManager.GetCameraManager().camera.WorldToViewportPoint(sprite.transform.position);
					float distX = 0f;
					// A pouch at viewport x 0.05 gives distX -50, and one at 0.95 gives +50.
					// Between 0.1 and 0.9 the camera targets its own x.
					if (positionInViewport.x < .1f) {
						distX -= (.1f - positionInViewport.x)*1000;
					}
					if (positionInViewport.x > .9f) {
						distX += (positionInViewport.x - .9f)*1000;
					}
					GameManager.GetCameraManager().Translate(distX);
				}
			}
			break;
		case LanceurManager.State.PREPARE_LAUNCH:
			//Mouse has been released
			if (Input.GetMouseButtonUp (0)) {

				//Set velocity
				lm.VelocityToAffectToProjectile = (initialPositionOfPanier - sprite.transform.position) * lm.velocityFactor;
				lm.CurrentState = LanceurManager.State.LAUNCHING;
				lm.Trail.DestroyTrail();
								
				lm.MustDisplayTrail = true;

				SoundManager soundManager = GameManager.GetSoundManager();
				if (soundManager) {
					soundManager.playSound(soundsType.launchProjectile, soundManager.audio);
				}

			} else {
				//Distance panier
				float maxDistancePanier = GameObject.Find ("LanceurManager").GetComponent<LanceurManager> ().maxDistancePanier;
				// Stepping from the rest point by at most maxDistancePanier keeps the pouch within
				// that radius. When the mouse is closer, the pouch reaches it exactly.
				sprite.transform.position = Vector3.MoveTowards (initialPositionOfPanier, mousePosition, maxDistancePanier);

				//Rotation
				Vector3 cur = sprite.transform.position - initialPositionOfPanier;
				float angle = Vector3.Angle (cur, Vector3.left);

				Vector3 cross = Vector3.Cross (cur, Vector3.left);
				if (cross.z > 0)
					angle *= -1;
				Quaternion qua = Quaternion.AngleAxis (angle, new Vector3 (0, 0, 1));
				sprite.transform.rotation = qua;
			}
			break;
		case LanceurManager.State.LAUNCHING:

			//Move forward the init position
			float retractationSpeed = GameObject.Find ("LanceurManager").GetComponent<LanceurManager> ().retractationSpeed;
			sprite.transform.position = Vector3.MoveTowards (sprite.transform.position, initialPositionOfPanier, retractationSpeed * Time.deltaTime);
			//Is it arrived ?
			if (sprite.transform.position == initialPositionOfPanier) {
				lm.CurrentState = LanceurManager.State.LAUNCHED;
				lm.CurrentProjectile.LaunchProjectile ();
				GameManager.GetCameraManager().FollowProjectile();
			}
			break;
		}
	}

}
