/*
 * Shrinks the viewport to a centred 4:3 slice. At 16:9 this gives a width of 0.75 starting at x
 * 0.125.
 */
using UnityEngine;

public class AspectRatioManager : MonoBehaviour {

	void Start () {
		
		Camera cam = camera;
		
		float wWidth = cam.aspect;
		float wRestWidth = 4.0f/3.0f / wWidth;
		
		cam.rect = new Rect ((1.0f - wRestWidth)/2.0f, 0, wRestWidth, 1);
	}
}
