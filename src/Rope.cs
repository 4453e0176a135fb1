/*
 * A rope piece held between up to two targets by fixed joints through its PivotPoint children,
 * which splits when a ProjectileSkull hits it. Start gives each target a kinematic rigidbody if it
 * lacks one, then joins both rope and target to the matching pivot. On a cut, a shorter piece is
 * spawned from the contact point to each attached pivot, the target's joint is moved onto it, and
 * this piece is destroyed.
 */
using UnityEngine;


public class Rope : SavableObject {
	public GameObject ropePrefab;
	public GameObject target1, target2;
	private bool	  canBeCut;
	
	private GameObject 	  pivotPoint1;
	private GameObject 	  pivotPoint2;
	
	private FixedJoint    fixedJoint1;
	private FixedJoint    fixedJoint2;
	
	
	void Start()
	{		
		canBeCut = false;
		
		pivotPoint1 = transform.FindChild("PivotPoint1").gameObject;
		pivotPoint2 = transform.FindChild("PivotPoint2").gameObject;		
		
		if(target1 != null)
		{		
			if(target1.GetComponent<Rigidbody>()==null)
			{
				Rigidbody rigidbody1 = target1.AddComponent<Rigidbody>();
				rigidbody1.isKinematic=true;
			}
			ComputePivotPointAndJoint(ref target1, ref pivotPoint1, ref fixedJoint1);
			// Cutting is allowed only when at least one target is attached.
			canBeCut = true;
		}
		
		if(target2 != null)
		{
			if(target2.GetComponent<Rigidbody>()==null)
			{
				Rigidbody rigidbody2 = target2.AddComponent<Rigidbody>();
				rigidbody2.isKinematic=true;
			}
			
			ComputePivotPointAndJoint(ref target2, ref pivotPoint2, ref fixedJoint2);
			canBeCut = true;
		}
	}
	
	private void ComputePivotPointAndJoint(ref GameObject target, ref GameObject pivotPoint, ref FixedJoint jointPoint)
	{
		// The rope and the target never collide with each other.
		Physics.IgnoreCollision(collider,target.collider);
		
		jointPoint = gameObject.AddComponent<FixedJoint>();
		
		jointPoint.connectedBody = pivotPoint.rigidbody;
		
		// jointPoint is overwritten here, so the stored field ends up holding the target's joint
		// rather than the rope's. The cut later rewires that target joint.
		jointPoint = target.AddComponent<FixedJoint>();
		jointPoint.connectedBody = pivotPoint.rigidbody;

		
	}
	
	
	
	void OnCollisionEnter(Collision collision) 
	{
		if(collision.gameObject.name.Equals("ProjectileSkull") & canBeCut)
		{
			Vector3 contactPoint = collision.contacts[0].point;
			Vector3 pivotPointPos1 = pivotPoint1.transform.position;
			Vector3 pivotPointPos2 = pivotPoint2.transform.position;
			
			// This is the pivot distance per unit of Y scale. For example, pivots 10 apart at
			// lossyScale.y 2 give 5.
			float ropeBaseDistance = Vector3.Distance(pivotPointPos1, pivotPointPos2)/transform.lossyScale.y;
			
			
			
			// pour ropetop head
			if(target1 != null)
			{
				float newDistance = Vector3.Distance(contactPoint, pivotPointPos1);
				// This scale makes the new piece span from the contact to the pivot. For example,
				// a contact 4 away over a base of 5 gives 0.8.
				float newYScale = newDistance/ropeBaseDistance;
				Vector3 newScale = transform.localScale;
				newScale.y = newYScale;
				// The new piece is centred halfway between the contact and the pivot.
				Vector3 newPivotPoint = Vector3.MoveTowards(contactPoint,pivotPointPos1,newDistance/2);
				newPivotPoint.z=0;
				GameObject newRope = Instantiate(ropePrefab, newPivotPoint, transform.rotation) as GameObject;
				Physics.IgnoreCollision(newRope.collider, target1.collider);
				newRope.transform.localScale = newScale;
		
				FixedJoint newFixedJoint  = newRope.AddComponent<FixedJoint>();
				newFixedJoint.connectedBody = newRope.transform.FindChild("PivotPoint1").rigidbody;
				
				// The target's existing joint is reconnected to the new piece's pivot, which
				// carries the target over to it.
				newFixedJoint  = fixedJoint1;
				newFixedJoint.connectedBody = newRope.transform.FindChild("PivotPoint1").rigidbody;
			}
			
			//rope to hand
			if(target2 != null)
			{
				float newDistance = Vector3.Distance(contactPoint, pivotPointPos2);
				float newYScale = newDistance/ropeBaseDistance;
				Vector3 newScale = transform.localScale;
				newScale.y = newYScale;
				Vector3 newPivotPoint = Vector3.MoveTowards(contactPoint,pivotPointPos2,newDistance/2);
				newPivotPoint.z=0;
				GameObject newRope = Instantiate(ropePrefab, newPivotPoint, transform.rotation) as GameObject;
				Physics.IgnoreCollision(newRope.collider, target2.collider);
				newRope.transform.localScale = newScale;
		
				FixedJoint newFixedJoint  = newRope.AddComponent<FixedJoint>();
				// The far end works the same way, using PivotPoint2 and target2.
				newFixedJoint.connectedBody = newRope.transform.FindChild("PivotPoint2").rigidbody;
				
				newFixedJoint  = fixedJoint2;
				newFixedJoint.connectedBody = newRope.transform.FindChild("PivotPoint2").rigidbody;
			}
			// The original piece is removed once its replacements are in place.
			Destroy(gameObject);
		}
	}
	
}
