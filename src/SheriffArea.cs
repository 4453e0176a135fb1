/*
 * Scales this child to twice the parent Sheriff's shootRange, also in edit mode, so its size
 * matches the shooting circle's diameter.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SheriffArea : MonoBehaviour {
	 private void Update() {
		Sheriff sheriff = transform.parent.GetComponent<Sheriff>();
		if (sheriff) {
			float r = sheriff.shootRange;
			transform.localScale = new Vector3(r * 2, r * 2, 1);
		}
	}
}
