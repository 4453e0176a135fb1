using UnityEngine;

public class RopeElement : MonoBehaviour {

	bool fading;

	void OnCollisionEnter(Collision collision) 
	{
		// Only a hit from ProjectileSkull while the hinge still exists cuts the piece, so each
		// piece can be cut once.
		if (collision.gameObject.name.Equals("ProjectileSkull") && hingeJoint) {
			hingeJoint.connectedBody = null;
			Destroy(hingeJoint);
			StartFadeOut();
		}
	}
	
	// Called every frame while the scene is loaded
	void Update () {
		#region FADE OUT
		if (fading) {
			Color newTint = GetComponent<tk2dSprite>().color;
			float newAlpha = newTint.a;
			// The alpha is read before it is lowered so that crossing 0.5 is seen in one frame
			// only.
			bool wasHalfwayFaded = newAlpha >= 0.5f;
			if (newAlpha <= 0) {
				Destroy(gameObject);
			} else {
				// Fades fully in about 0.67 seconds from an alpha of 1.
				newAlpha -= Time.deltaTime*1.5f;
				GetComponent<tk2dSprite>().color = new Color(newTint.r, newTint.g, newTint.b, newAlpha);
			}
			// If this element just faded past half, notify the Rope so it can cut the rest of the rope
			if (wasHalfwayFaded && newAlpha <= 0.5) {
				// Reaches Rope2.CutRope on a parent, which starts cutting the next piece down.
				SendMessageUpwards("CutRope", gameObject);
			}
		}
		#endregion
	}
	
	internal void StartFadeOut() {
		fading = true;
	}
}
