/*
 * Places trail pieces behind the LanceurManager's current projectile and removes them all on
 * request.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Trail
{
	private List<GameObject> trail = new List<GameObject> ();
	private Vector3 previousTrailPosition = Vector3.zero;
	
	public void DisplayTrail ()
	{
		// Finds LanceurManager by object name on every call.
		LanceurManager lanceurManager = GameObject.Find ("LanceurManager").GetComponent<LanceurManager> ();
		float distanceBetweenTrail = Vector3.Distance (previousTrailPosition, lanceurManager.CurrentProjectile.transform.position);
		// A piece is placed when the list is empty or when the projectile has moved more than
		// distanceBetweenTrail from the last piece. With a spacing of 0.5, a move of 0.6 adds one
		// piece and a move of 0.4 adds none.
		if (trail.Count == 0 || distanceBetweenTrail > lanceurManager.distanceBetweenTrail) {
			previousTrailPosition = lanceurManager.CurrentProjectile.transform.position;
			GameObject lineObject = (GameObject)UnityEngine.Object.Instantiate (lanceurManager.trailPrefab, lanceurManager.CurrentProjectile.transform.position, lanceurManager.CurrentProjectile.transform.rotation);
			trail.Add (lineObject);
		}
	}
	
	/// <summary>
	/// The list is cleared, so the next trail starts afresh with its first piece.
	/// </summary>
	public void DestroyTrail ()
	{
		foreach (GameObject trailObject in trail) {
			UnityEngine.Object.Destroy (trailObject);
		}
		trail.Clear ();
	}
}
