using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Runs in the editor too, so designers see the chain rebuilt as they change it.
/// </summary>
[ExecuteInEditMode]
public class Rope2 : SavableObject {
	public GameObject sustainedObject;
	public GameObject ropeElementPrefab;
	public int nodeCount = 5;
	public float nodeStep = 10f;	// The distance in unity units covered in one node
	
	private List<GameObject> pieces = new List<GameObject>();
	
	// Called on scene start
	void Start () {
		#region GET OR CREATE CUT ROPE ELEMENT
		// In play mode the chain is always rebuilt fresh at start.
		if (Application.isPlaying) {
			RebuildRope();
		}
		#endregion		
	}
	
	// Called every frame while the scene is loaded
	void Update () {
		#region FIX DESIGNER
		if (!Application.isPlaying) {
			// If there is a mismatch between the number of child objects and our cached array
			if (transform.childCount != nodeCount || pieces.Count != nodeCount) {
				RebuildRope();
			}
			if (pieces.Count > 0 && sustainedObject != null) {
				// Move sustained object
				GameObject lastPiece = pieces[pieces.Count-1];
				PositionSustainedObject(lastPiece);
			}
		}
		#endregion		
	}
	
	void RebuildRope() {
		// Clear data
		Utilities.DestroyChildrenImmediate(transform);
		pieces.Clear();
		// Build new rope
		Rigidbody lastBody = null;
		for(int i=0; i<nodeCount; i++) {
			GameObject newPiece = (GameObject)Instantiate(ropeElementPrefab);
			newPiece.transform.parent = transform;
			// Pieces hang straight down nodeStep apart; e.g. nodeStep 10 puts piece 2 at y -20.
			newPiece.transform.localPosition = new Vector3(0, -nodeStep*i, 0.1f);
			// The anchor sits at the top edge of each piece; the first piece has no connected
			// body, so it hangs from a fixed point.
			newPiece.hingeJoint.anchor = new Vector3(0, nodeStep/2, 0f);
			if (lastBody != null) {
				newPiece.hingeJoint.connectedBody = lastBody;
			}
			lastBody = newPiece.rigidbody;
			pieces.Add(newPiece);
		}
		// Wire up sustained body
		if (sustainedObject != null) {
			HingeJoint lastBodyHingeJoint = lastBody.gameObject.AddComponent<HingeJoint>();
			lastBodyHingeJoint.anchor = new Vector3(0, -nodeStep/2, 0);
			lastBodyHingeJoint.axis = new Vector3(0, 0, 1);
			// The object is moved before it is connected so the joint is created at its final
			// position.
			PositionSustainedObject(lastBody.gameObject);
			lastBodyHingeJoint.connectedBody = sustainedObject.rigidbody;
		}
	}
	
	void PositionSustainedObject(GameObject lastPiece) {
		Vector3 hingePosition = lastPiece.transform.position;
		hingePosition.y -= nodeStep/2;
		// Uses the top-right corner of the bounds; only its Y lines up with the hinge below the
		// last piece.
		Vector3 sustainedPivotPoint = sustainedObject.collider.bounds.center + sustainedObject.collider.bounds.extents;
		Vector3 newSustainedPos = sustainedObject.transform.position;
		newSustainedPos.y += hingePosition.y - sustainedPivotPoint.y;
		// The sustained object is always centred horizontally under the rope.
		newSustainedPos.x = transform.position.x;
		sustainedObject.transform.position = newSustainedPos;
	}
	
	#region EVENT HANDLERS	
	void CutRope(GameObject cutElement) {
		// Get the reference to the next piece, and cut its hinge.
		int cutElementIndex= pieces.IndexOf(cutElement);
		// Cutting the last piece has no piece below it, so nothing more happens.
		if (cutElementIndex < pieces.Count - 1) {
			GameObject child = pieces[cutElementIndex+1];
			if (child) {
				// Frees the next piece from its hinge so the cut spreads down the chain one piece
				// at a time.
				Destroy(child.hingeJoint);
				child.GetComponent<RopeElement>().StartFadeOut();
			}
		}	
	}
	#endregion
}
