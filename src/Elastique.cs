/*
 * Each frame, stretches and rotates the band sprite so it reaches from its own position to the
 * launcher's pouch sprite, once that sprite exists.
 */
using UnityEngine;

public class Elastique : MonoBehaviour
{
	private float lengthMeshElastique;

	private tk2dSprite sprite;

	void Start ()
	{
		sprite = GetComponent<tk2dSprite> ();
		// This is the unscaled mesh width, so a scale of distance/width makes the band exactly
		// span the distance.
		lengthMeshElastique = renderer.bounds.size.x / sprite.scale.x;
	}

	void Update ()
	{
		LanceurManager lm = GameObject.Find ("LanceurManager").GetComponent<LanceurManager> ();
		tk2dSprite panier = lm.Panier.Sprite;

		if (panier != null) {
			float distX = Vector3.Distance (panier.transform.position, transform.position);

			//Mise a jour taille elastique
			float distSize = distX / lengthMeshElastique;
			sprite.scale = new Vector3 (distSize, sprite.scale.y, 0);

			//Rotation
			Vector3 cur = panier.transform.position - transform.position;
			float angle = Vector3.Angle (cur, Vector3.left);

			Vector3 cross = Vector3.Cross (cur, Vector3.left);
			// Vector3.Angle is unsigned, so the z of the cross product supplies the turn
			// direction.
			if (cross.z > 0)
				angle *= -1;
			Quaternion qua = Quaternion.AngleAxis (angle, new Vector3 (0, 0, 1));
			transform.rotation = qua;
		}

	}

}
