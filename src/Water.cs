using UnityEngine;

/// <summary>
/// Water a level places: a trigger in which townspeople drown and zombies dissolve.
/// </summary>
public class Water : SavableObject {

	/// <summary>
	/// While a character in a playing state stays in the water, it is told the part of its height that is
	/// below the water's top, from 0 to 1.
	/// </summary>
	void OnTriggerStay(Collider other) {
		Character character = other.gameObject.GetComponent<Character>();
		if (character != null && character.state.IsPlayingState()) {
			Bounds body = other.bounds;
			character.TouchWater(Mathf.Clamp01((collider.bounds.max.y - body.min.y) / body.size.y));
		}
	}
}
