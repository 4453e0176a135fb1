/*
 * Each physics step sets z to x times a tiny epsilon; DestroyDoor removes the object.
 */
using UnityEngine;

public class Door : SavableObject {
	float epsilon = 0.000001f;
	
	protected void DestroyDoor () {
		Destroy(this.gameObject);
	}
	
	void FixedUpdate () {
		Vector3 pos = transform.position;
		pos.z = epsilon * pos.x;
		transform.position = pos;
	}
}
