/*
 * Copies the rigidbody's velocities into public fields each frame for inspector viewing.
 */
using UnityEngine;

public class RigidBodyDebug : MonoBehaviour
{
	public Vector3 velocity;
	public Vector3 angularVelocity;
	
	void Start () {}
	
	void Update()
	{
		velocity = rigidbody.velocity;
		angularVelocity = rigidbody.angularVelocity;
	}
}
