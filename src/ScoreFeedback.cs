using UnityEngine;

/// <summary>
/// Floating score text: moves along direction (up unless set) until it has gone heightMax, then destroys
/// itself. bonus is its second text.
/// </summary>
public class ScoreFeedback : MonoBehaviour {
	public tk2dTextMesh bonus;
	public Vector3 direction = Vector3.up;
	public float heightMax = 100;
	public float speed = 100;
	private float travelled;

	void Update() {
		float step = speed * Time.deltaTime;
		transform.position += direction * step;
		travelled += step;
		if (travelled >= heightMax) {
			Destroy(gameObject);
		}
	}
}
