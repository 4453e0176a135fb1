/*
 * Sizes its "bridge" child from size (x scale size/64, height 13 + size), and Open releases it by
 * making its rigidbody non-kinematic.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawBridge : SavableObject {
	private bool initialized = false;
	public float size = 128;
	
	private void Start () {
		initialized = false;
	}
	
	private void initBridgeSize() {
		this.transform.FindChild("bridge").localScale = new Vector3(size/64, 1, 1);
		this.transform.FindChild("bridge").localPosition = new Vector3(0, 13+size, 0.1f);
		this.transform.FindChild("bridge").GetComponent<HingeJoint>().anchor = new Vector3(-64, 0, 0);
	}
	
	void Update () {
		// In edit mode this runs every frame so inspector changes show at once; Start clears the
		// flag so play mode resizes exactly once.
		if(!Application.isPlaying || !initialized)
		{
			initBridgeSize();
			initialized = true;
		}
	}
	
	void Open () {	
		transform.FindChild("bridge").rigidbody.isKinematic = false;
	}
}
