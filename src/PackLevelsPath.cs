using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Draws a dotted Catmull-Rom path between level packs, one point per wait interval.
/// </summary>
public class PackLevelsPath : MonoBehaviour
{
    /* Nodes used to draw the path */

    public IList<Vector3> nodes;

    // Store all points
    public IList<GameObject> pathPoints;

    // The point prefabs
    public GameObject pointPrefab;

    // The drawing rate
    public int pointsPerSegment = 10;

    // Check if the drawing needs to stop
    private bool IsDrawing;

    // Speed of the drawing
    public float drawingSpeed = 0.1f;

    public IEnumerator drawPath()
    {
        // A spline needs at least two real nodes; fewer draws nothing.
        if(nodes == null || nodes.Count < 2)
            yield break;

        IsDrawing = true;

        // First point is p3, so let's create an offset with p0
        nodes.Insert(0, new Vector3(0, 0, nodes[0].z));
        // Final point is p2, so the last point is not drawn, thus let's create an offset with p3
        nodes.Insert(nodes.Count, new Vector3(0, 0, nodes[0].z));

        // From third point, so that we have all p0,..., p3
        int index = 3;
        int rendererPointIndex = 0;

        pathPoints = new List<GameObject>();

        // Loop from third point to last node
        while (index < nodes.Count)
        {

            // Points to pass to the spline algorithm
            Vector3 p0 = nodes[index - 3];
            Vector3 p1 = nodes[index - 2];
            Vector3 p2 = nodes[index - 1];
            Vector3 p3 = nodes[index];

            // Avoid pascal approximation
            float t = 0.0f;

            // deletePath clears IsDrawing to stop this coroutine before its next point.
            while (t <= 1.0f && IsDrawing)
            {
                // Spline algorithm (catmull-rom)
                Vector3 pointPos = 0.5f * ((2 * p1) +
                                            (p2 - p0) * t +
                                            (2 * p0 - 5 * p1 + 4 * p2 - p3) * Mathf.Pow(t, 2) +
                                            (3 * p1 - p0 - 3 * p2 + p3) * Mathf.Pow(t, 3));

                // Create the point and add it to the point list
                GameObject renderedPoint = (GameObject)Instantiate(
                                                pointPrefab,
                                                new Vector3(pointPos.x, pointPos.y, p0.z + 0.05f),
                                                Quaternion.identity);

                pathPoints.Add(renderedPoint);
                // To know the index of renderedPoint in the pathPoints
                rendererPointIndex++;

                // Avoid Pascal approximation, go to next pathPoint
                t += 1.0f / pointsPerSegment;

                // With the default 0.1s, each segment of 10 steps takes about one second to
                // appear.
                yield return new WaitForSeconds(drawingSpeed);
            }

            // Go to the next segment
            index++;
        }
    }

    // Remove the path
    public void deletePath()
    {
        IsDrawing = false;
        if (pathPoints != null)
        {
            foreach (GameObject point in pathPoints)
            {
                Destroy(point);
            }

           pathPoints.Clear();
        }
    }
}
