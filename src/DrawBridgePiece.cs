/*
 * Becomes physics-driven (non-kinematic) when hit by an object named exactly "ProjectileSkull".
 */
using UnityEngine;

public class DrawBridgePiece : MonoBehaviour {
	
	private void OnCollisionEnter(Collision collision) {
	   if (collision.gameObject.name.Equals ("ProjectileSkull"))
	   {
		  rigidbody.isKinematic = false;
	   }
	}
}
