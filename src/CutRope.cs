/*
 * Fades the sprite alpha by 0.75 per second and destroys the object once alpha reaches zero, about
 * 1.33 seconds from fully opaque.
 */
using UnityEngine;

public class CutRope : Rope {
	private void Update () {
		Color color = GetComponent<tk2dSprite>().color;
		float alpha = color.a;
		if (alpha <= 0) {
			Destroy(gameObject);
		}
		else {
			alpha -= 0.75f * Time.deltaTime;
			GetComponent<tk2dSprite>().color = new Color (color.r, color.g, color.b, alpha);
		}
	}
}
