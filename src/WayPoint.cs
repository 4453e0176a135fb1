using System.Collections;
using UnityEngine;

/// <summary>
/// Patrol point of a townsperson; one with a sleep time puts its walker to sleep there for that long.
/// </summary>
public class WayPoint : SavableObject {
	/// <summary>
	/// Seconds the walker sleeps here; 0 lets it walk on.
	/// </summary>
	public float sleepTime;

	public void Reached(Ennemy ennemy) {
		if (sleepTime > 0) {
			ennemy.Sleep();
			StartCoroutine(WakeUpLater(ennemy));
		}
	}

	IEnumerator WakeUpLater(Ennemy ennemy) {
		yield return new WaitForSeconds(sleepTime);
		// A walker that is gone, dying or drowning meanwhile is left as it is.
		if (ennemy != null && ennemy.state.IsPlayingState()) {
			ennemy.WakeUp();
		}
	}
}
