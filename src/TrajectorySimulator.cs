/*
 * While the launcher is in PREPARE_LAUNCH, draws the predicted projectile arc on this object's
 * LineRenderer; in any other state it hides the line.
 */
using UnityEngine;

public class TrajectorySimulator : MonoBehaviour
{

	public Panier basket;
	public float delta = 0.1f;
	public int maxPoints = 5;

	void Update ()
	{		
		LanceurManager lanceurManager = GameObject.Find ("LanceurManager").GetComponent<LanceurManager> ();

		if(lanceurManager.CurrentState == LanceurManager.State.PREPARE_LAUNCH)
		{
			// plot points
			Vector3 startPos = basket.InitialPositionOfPanier;
			// The launch velocity is the sprite's offset from the basket's rest position,
			// multiplied by velocityFactor.
			Vector3 theForce = (basket.InitialPositionOfPanier - basket.Sprite.transform.position) * lanceurManager.velocityFactor;
			Vector3[] points = new Vector3[maxPoints];
			points [0] = startPos;

			int numPoints = maxPoints;
			for (int i = 1; i < points.Length; ++i) {
				// Point i is the free-fall position at time i*delta, following p0 + v t + g t²/2
				// in x and y. With delta 0.1 and maxPoints 5, the arc covers 0.4 s. The first
				// point below y 0 is kept and ends the arc.
				float delta2 = i * delta;
				points [i] = new Vector3 (startPos.x + theForce.x * delta2, startPos.y + theForce.y * delta2 + Physics.gravity.y / 2 * delta2 * delta2, this.transform.position.z);
				if (points [i].y < 0) {
					numPoints = i + 1;
					break;
				}
			}

			LineRenderer lineRenderer = GetComponent<LineRenderer> ();
			lineRenderer.SetVertexCount (numPoints);
			for (int i = 0; i < numPoints; ++i)
				lineRenderer.SetPosition (i, points [i]);
		}
		else
		{
			LineRenderer lineRenderer = GetComponent<LineRenderer> ();
			lineRenderer.SetVertexCount (0);
		}
	
	}
}
