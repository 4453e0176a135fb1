/*
 * Destroys its object after lifetime seconds (2 by default), counted down each frame.
 */
using UnityEngine;

public class FireCharacter : MonoBehaviour {
	
	public float lifetime=2f;
	
	private void Update () {		
		lifetime -= Time.deltaTime;
		
		if(lifetime <= 0)
			Destroy(gameObject);
	}
}
